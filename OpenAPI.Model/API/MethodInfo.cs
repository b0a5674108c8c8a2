/*
 * Maps a row of dbo.API_METHOD for LINQ to SQL, keyed by METHOD_NAME. It holds a CATEGORY_CD text
 * value matching the key of MethodCategoryInfo. No association is mapped, so relating a method to
 * its category means querying on that code. Every setter ignores equal values, raises
 * PropertyChanging before the field is written, and raises PropertyChanged with the property name
 * after. METHOD_DESC and METHOD_RETURN are NText and never take part in update conflict checks.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Reflection;
using System.Linq.Expressions;
using System.ComponentModel;

namespace OpenAPI.Model.API
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.API_METHOD")]
	public class MethodInfo : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _METHOD_NAME;
		
		private string _METHOD_TEXT;
		
		private string _METHOD_DESC;
		
		private string _METHOD_RETURN;
		
		private string _METHOD_ORDER;
		
		/// <summary>
		/// This is a value-type char, so a new instance starts at '\0' rather than null, and the
		/// NOT NULL column always receives some character.
		/// </summary>
		private char _USED_YN;
		
		private string _CATEGORY_CD;
		
	
		public MethodInfo()
		{
		}
		
		/// <summary>
		/// METHOD_NAME is VarChar(50) here but VarChar(100) in both argument tables keyed on the
		/// same name, so an argument row can hold a longer name than a method row can.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_METHOD_NAME", DbType="VarChar(50) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string METHOD_NAME
		{
			get
			{
				return this._METHOD_NAME;
			}
			set
			{
				if ((this._METHOD_NAME != value))
				{
					this.SendPropertyChanging();
					this._METHOD_NAME = value;
					this.SendPropertyChanged("METHOD_NAME");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_METHOD_TEXT", DbType="NVarChar(200) NOT NULL", CanBeNull=false)]
		public string METHOD_TEXT
		{
			get
			{
				return this._METHOD_TEXT;
			}
			set
			{
				if ((this._METHOD_TEXT != value))
				{
					this.SendPropertyChanging();
					this._METHOD_TEXT = value;
					this.SendPropertyChanged("METHOD_TEXT");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_METHOD_DESC", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string METHOD_DESC
		{
			get
			{
				return this._METHOD_DESC;
			}
			set
			{
				if ((this._METHOD_DESC != value))
				{
					this.SendPropertyChanging();
					this._METHOD_DESC = value;
					this.SendPropertyChanged("METHOD_DESC");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_METHOD_RETURN", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string METHOD_RETURN
		{
			get
			{
				return this._METHOD_RETURN;
			}
			set
			{
				if ((this._METHOD_RETURN != value))
				{
					this.SendPropertyChanging();
					this._METHOD_RETURN = value;
					this.SendPropertyChanged("METHOD_RETURN");
				}
			}
		}
		
		/// <summary>
		/// This is stored as text like CATEGORY_ORDER, so sorting on it compares strings, not
		/// numbers.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_METHOD_ORDER", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string METHOD_ORDER
		{
			get
			{
				return this._METHOD_ORDER;
			}
			set
			{
				if ((this._METHOD_ORDER != value))
				{
					this.SendPropertyChanging();
					this._METHOD_ORDER = value;
					this.SendPropertyChanged("METHOD_ORDER");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_USED_YN", DbType="Char(1) NOT NULL")]
		public char USED_YN
		{
			get
			{
				return this._USED_YN;
			}
			set
			{
				// Chars are compared exactly, so a change of letter case counts as a change and
				// raises both events.
				if ((this._USED_YN != value))
				{
					this.SendPropertyChanging();
					this._USED_YN = value;
					this.SendPropertyChanged("USED_YN");
				}
			}
		}
		
		/// <summary>
		/// This is plain text with no mapped association, so nothing in this class follows a
		/// category whose CATEGORY_CD is renamed.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CATEGORY_CD", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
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
		
		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Both notification helpers are virtual, so a subclass can add work around them. An
		/// override must still raise the event for change tracking to see the edit.
		/// </summary>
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
