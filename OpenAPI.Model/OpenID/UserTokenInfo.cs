/*
 * LINQ to SQL entity for a user's token and its secret, plus the UserTokenStatus values stored in
 * it. Setters raise PropertyChanging and PropertyChanged only when the value actually changes, so
 * the DataContext can track edits. The tests insert a row with status 0 through
 * UserManager.RequestToken. They then pass the same token and secret to
 * UserManager.AuthorizeToken.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;

namespace OpenAPI.Model.OpenID
{
	/// <summary>
	/// Values of UserTokenInfo.USER_TOKEN_STATUS; 0 is a requested token not yet authorized.
	/// </summary>
	public enum UserTokenStatus
	{
		/// <summary>
		/// No member has value 0, so a status of 0 cast to UserTokenStatus matches no named value.
		/// </summary>
		OPEN = 1,
		OUTDATED = 2
	}

	/// <summary>
	/// Row of dbo.OPENID_USER_TOKEN: one token per user, keyed by USER_ID.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.OPENID_USER_TOKEN")]
	public class UserTokenInfo : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private string _USER_ID;

		private string _USER_TOKEN;

		private string _USER_TOKEN_SECRET;

		/// <summary>
		/// Nullable, so a NULL status column reads back as null rather than 0.
		/// </summary>
		private int? _USER_TOKEN_STATUS;

		/// <summary>
		/// Seconds since the Unix epoch when set from StringHelper.GetTimeStemp, as the tests do;
		/// the column is NOT NULL, so an unset value stores 0.
		/// </summary>
		private long _USER_TOKEN_TIMESTAMP;

		public UserTokenInfo()
		{
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_USER_ID", DbType="VarChar(32) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string USER_ID
		{
			get
			{
				return this._USER_ID;
			}
			set
			{
				if ((this._USER_ID != value))
				{
					this.SendPropertyChanging();
					this._USER_ID = value;
					this.SendPropertyChanged("USER_ID");
				}
			}
		}

		/// <summary>
		/// Token and secret columns are nullable and at most 32 characters.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_USER_TOKEN", DbType="VarChar(32)")]
		public string USER_TOKEN
		{
			get
			{
				return this._USER_TOKEN;
			}
			set
			{
				if ((this._USER_TOKEN != value))
				{
					this.SendPropertyChanging();
					this._USER_TOKEN = value;
					this.SendPropertyChanged("USER_TOKEN");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_USER_TOKEN_SECRET", DbType="VarChar(32)")]
		public string USER_TOKEN_SECRET
		{
			get
			{
				return this._USER_TOKEN_SECRET;
			}
			set
			{
				if ((this._USER_TOKEN_SECRET != value))
				{
					this.SendPropertyChanging();
					this._USER_TOKEN_SECRET = value;
					this.SendPropertyChanged("USER_TOKEN_SECRET");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_USER_TOKEN_STATUS", DbType="Int")]
		public int? USER_TOKEN_STATUS
		{
			get
			{
				return this._USER_TOKEN_STATUS;
			}
			set
			{
				// Nullable comparison: null and 0 count as different, so changing between them
				// raises both events.
				if ((this._USER_TOKEN_STATUS != value))
				{
					this.SendPropertyChanging();
					this._USER_TOKEN_STATUS = value;
					this.SendPropertyChanged("USER_TOKEN_STATUS");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_USER_TOKEN_TIMESTAMP", DbType="BigInt NOT NULL")]
		public long USER_TOKEN_TIMESTAMP
		{
			get
			{
				return this._USER_TOKEN_TIMESTAMP;
			}
			set
			{
				if ((this._USER_TOKEN_TIMESTAMP != value))
				{
					this.SendPropertyChanging();
					this._USER_TOKEN_TIMESTAMP = value;
					this.SendPropertyChanged("USER_TOKEN_TIMESTAMP");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
