/*
 * Maps a row of dbo.API_METHOD_CATEGORY for LINQ to SQL, keyed by CATEGORY_CD. Every setter
 * follows the same change-notification pattern: an equal value is ignored, PropertyChanging fires
 * before the store, and PropertyChanged fires with the name after it.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Linq.Expressions;
using System.ComponentModel;

namespace OpenAPI.Model.API
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.API_METHOD_CATEGORY")]
	public class MethodCategoryInfo : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _CATEGORY_CD;
		
		private string _CATEGORY_NAME;
		
		private string _CATEGORY_DESC;
		
		/// <summary>
		/// This is held as text to match its VarChar column, so any ordering on it compares
		/// characters. For example, "10" sorts before "9" unless the values are padded to equal
		/// length.
		/// </summary>
		private string _CATEGORY_ORDER;
		
		public MethodCategoryInfo()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CATEGORY_CD", DbType="VarChar(50) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string CATEGORY_CD
		{
			get
			{
				return this._CATEGORY_CD;
			}
			set
			{
				if ((this._CATEGORY_CD != value))
				{
					this.SendPropertyChanging();
					this._CATEGORY_CD = value;
					this.SendPropertyChanged("CATEGORY_CD");
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false declares the column non-nullable to the mapping, but the setter itself
		/// does not check for null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CATEGORY_NAME", DbType="NVarChar(200) NOT NULL", CanBeNull=false)]
		public string CATEGORY_NAME
		{
			get
			{
				return this._CATEGORY_NAME;
			}
			set
			{
				if ((this._CATEGORY_NAME != value))
				{
					this.SendPropertyChanging();
					this._CATEGORY_NAME = value;
					this.SendPropertyChanged("CATEGORY_NAME");
				}
			}
		}
		
		/// <summary>
		/// Like the other NText columns, this one is excluded from the update conflict check, so
		/// only the remaining mapped columns are compared when SubmitChanges writes this row.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CATEGORY_DESC", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string CATEGORY_DESC
		{
			get
			{
				return this._CATEGORY_DESC;
			}
			set
			{
				if ((this._CATEGORY_DESC != value))
				{
					this.SendPropertyChanging();
					this._CATEGORY_DESC = value;
					this.SendPropertyChanged("CATEGORY_DESC");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CATEGORY_ORDER", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string CATEGORY_ORDER
		{
			get
			{
				return this._CATEGORY_ORDER;
			}
			set
			{
				if ((this._CATEGORY_ORDER != value))
				{
					this.SendPropertyChanging();
					this._CATEGORY_ORDER = value;
					this.SendPropertyChanged("CATEGORY_ORDER");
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
		
		/// <summary>
		/// A new PropertyChangedEventArgs is built per call because it carries the specific
		/// property name, unlike the shared changing args.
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
