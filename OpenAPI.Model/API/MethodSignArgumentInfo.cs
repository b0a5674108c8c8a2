/*
 * Maps a row of dbo.API_METHOD_SIGN_ARGUMENT for LINQ to SQL, one row per argument, identified by
 * the pair METHOD_NAME and ARGUMENT_NAME. Each setter returns early on an equal value; otherwise
 * it raises PropertyChanging, writes the field, and raises PropertyChanged with its name, so a
 * tracking DataContext sees the old values first. The class matches MethodUnSignArgumentInfo
 * column for column but is mapped to a different table, so a change to one shape has to be made in
 * both.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Linq.Expressions;
using System.ComponentModel;

namespace OpenAPI.Model.API
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.API_METHOD_SIGN_ARGUMENT")]
	public class MethodSignArgumentInfo : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Shared, name-less changing args reused on every set to avoid an allocation per
		/// assignment.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _METHOD_NAME;
		
		private string _ARGUMENT_NAME;
		
		private string _ARGUMENT_VALUE;
		
		private string _ARGUMENT_DATATYPE;
		
		private string _ARGUMENT_DESC;
		
	
		public MethodSignArgumentInfo()
		{
		}
		
		/// <summary>
		/// Both this property and ARGUMENT_NAME carry IsPrimaryKey, forming a composite key. The
		/// same argument name may repeat across methods but only once within one method, and
		/// identifying a row needs both values.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_METHOD_NAME", DbType="VarChar(100) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ARGUMENT_NAME", DbType="VarChar(100) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string ARGUMENT_NAME
		{
			get
			{
				return this._ARGUMENT_NAME;
			}
			set
			{
				if ((this._ARGUMENT_NAME != value))
				{
					this.SendPropertyChanging();
					this._ARGUMENT_NAME = value;
					this.SendPropertyChanged("ARGUMENT_NAME");
				}
			}
		}
		
		/// <summary>
		/// This is NText, so it is skipped when LINQ to SQL checks for concurrent changes on
		/// update.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ARGUMENT_VALUE", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string ARGUMENT_VALUE
		{
			get
			{
				return this._ARGUMENT_VALUE;
			}
			set
			{
				if ((this._ARGUMENT_VALUE != value))
				{
					this.SendPropertyChanging();
					this._ARGUMENT_VALUE = value;
					this.SendPropertyChanged("ARGUMENT_VALUE");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ARGUMENT_DATATYPE", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string ARGUMENT_DATATYPE
		{
			get
			{
				return this._ARGUMENT_DATATYPE;
			}
			set
			{
				if ((this._ARGUMENT_DATATYPE != value))
				{
					this.SendPropertyChanging();
					this._ARGUMENT_DATATYPE = value;
					this.SendPropertyChanged("ARGUMENT_DATATYPE");
				}
			}
		}
		
		/// <summary>
		/// Unlike the other string columns, this one has no NOT NULL, so null is a valid stored
		/// value.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ARGUMENT_DESC", DbType="NVarChar(200)")]
		public string ARGUMENT_DESC
		{
			get
			{
				return this._ARGUMENT_DESC;
			}
			set
			{
				if ((this._ARGUMENT_DESC != value))
				{
					this.SendPropertyChanging();
					this._ARGUMENT_DESC = value;
					this.SendPropertyChanged("ARGUMENT_DESC");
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
		/// Sends the exact property name, so listeners can react to the single column that changed.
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
