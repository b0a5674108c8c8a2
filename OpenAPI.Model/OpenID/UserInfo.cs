/*
 * LINQ to SQL entity for a user account row, mapped column by column through attributes. Each
 * setter raises PropertyChanging before a real change and PropertyChanged after it, and that is
 * how the DataContext learns which edits to submit. Setting a value equal to the current one
 * raises neither event.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;

namespace OpenAPI.Model.OpenID
{
	/// <summary>
	/// Row of dbo.OPENID_USER. Only STATUS 1 lets a user log on.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.OPENID_USER")]
	public class UserInfo : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared args object with an empty name: the changing event says only that some change
		/// is coming, not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private string _USER_ID;

		private string _LOGIN_ID;

		private string _LOGIN_PWD;

		private string _NICK_NAME;

		private string _EMAIL;

		private int _STATUS;

		public UserInfo()
		{
		}

		/// <summary>
		/// Primary key, at most 32 characters, which LINQ to SQL uses to find the row on update or
		/// delete.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_USER_ID", DbType="VarChar(32) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string USER_ID
		{
			get
			{
				return this._USER_ID;
			}
			set
			{
				// Compares string values; an unchanged value skips both events, so the entity is
				// not marked as modified.
				if ((this._USER_ID != value))
				{
					this.SendPropertyChanging();
					this._USER_ID = value;
					this.SendPropertyChanged("USER_ID");
				}
			}
		}

		/// <summary>
		/// LOGIN_ID and LOGIN_PWD are both limited to 50 characters by their column type.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LOGIN_ID", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string LOGIN_ID
		{
			get
			{
				return this._LOGIN_ID;
			}
			set
			{
				if ((this._LOGIN_ID != value))
				{
					this.SendPropertyChanging();
					this._LOGIN_ID = value;
					this.SendPropertyChanged("LOGIN_ID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LOGIN_PWD", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string LOGIN_PWD
		{
			get
			{
				return this._LOGIN_PWD;
			}
			set
			{
				if ((this._LOGIN_PWD != value))
				{
					this.SendPropertyChanging();
					this._LOGIN_PWD = value;
					this.SendPropertyChanged("LOGIN_PWD");
				}
			}
		}

		/// <summary>
		/// NVarChar, unlike the other text columns here, so the nickname can hold non-ASCII
		/// characters.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NICK_NAME", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string NICK_NAME
		{
			get
			{
				return this._NICK_NAME;
			}
			set
			{
				if ((this._NICK_NAME != value))
				{
					this.SendPropertyChanging();
					this._NICK_NAME = value;
					this.SendPropertyChanged("NICK_NAME");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EMAIL", DbType="VarChar(255) NOT NULL", CanBeNull=false)]
		public string EMAIL
		{
			get
			{
				return this._EMAIL;
			}
			set
			{
				if ((this._EMAIL != value))
				{
					this.SendPropertyChanging();
					this._EMAIL = value;
					this.SendPropertyChanged("EMAIL");
				}
			}
		}

		/// <summary>
		/// A UserInfo whose STATUS is never set is inserted with 0, since an int defaults to 0; the
		/// tests set 1.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_STATUS", DbType="Int NOT NULL")]
		public int STATUS
		{
			get
			{
				return this._STATUS;
			}
			set
			{
				if ((this._STATUS != value))
				{
					this.SendPropertyChanging();
					this._STATUS = value;
					this.SendPropertyChanged("STATUS");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised before the field changes; LINQ to SQL listens so it can take a copy of the
		/// original values when an attached entity is first modified.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// Raised after the field changes, with the property's name; with no subscribers it does
		/// nothing.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
