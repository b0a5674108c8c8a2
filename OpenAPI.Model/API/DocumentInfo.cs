/*
 * Maps one row of dbo.API_DOCUMENT to an object for LINQ to SQL. It has one property per column,
 * and DOC_CD is the primary key. Each setter does nothing when the new value equals the stored
 * one. Otherwise it raises PropertyChanging, stores the value, and then raises PropertyChanged
 * with the property name. That order lets a DataContext tracking this object record the old state
 * before it is overwritten, and lets listeners refresh afterwards. A new instance has every string
 * null and DOC_DATETIME at default(DateTime) until it is set or loaded.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
using System.Linq.Expressions;
using System.ComponentModel;

namespace OpenAPI.Model.API
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.API_DOCUMENT")]
	public class DocumentInfo : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared args instance with an empty property name is passed for every changing
		/// notification, so no allocation happens per set. Listeners cannot tell from it which
		/// property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private string _DOC_CD;
		
		private string _DOC_SUBJECT;
		
		private System.DateTime _DOC_DATETIME;
		
		private string _DOC_AUTHOR;
		
		private string _DOC_TAGS;
		
		private string _DOC_BODY;
		
	
		public DocumentInfo()
		{
		}

		/// <summary>
		/// LINQ to SQL uses this key column to find the row when it updates or deletes this entity.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DOC_CD", DbType="VarChar(50) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string DOC_CD
		{
			get
			{
				return this._DOC_CD;
			}
			set
			{
				// Strings compare by value here, so assigning an equal string raises no events and
				// marks nothing as changed.
				if ((this._DOC_CD != value))
				{
					this.SendPropertyChanging();
					this._DOC_CD = value;
					this.SendPropertyChanged("DOC_CD");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DOC_SUBJECT", DbType="NVarChar(200) NOT NULL", CanBeNull=false)]
		public string DOC_SUBJECT
		{
			get
			{
				return this._DOC_SUBJECT;
			}
			set
			{
				if ((this._DOC_SUBJECT != value))
				{
					this.SendPropertyChanging();
					this._DOC_SUBJECT = value;
					this.SendPropertyChanged("DOC_SUBJECT");
				}
			}
		}
		
		/// <summary>
		/// DateTime is a value type, so the column needs no CanBeNull flag and can never hold null
		/// on this side.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DOC_DATETIME", DbType="DateTime NOT NULL")]
		public System.DateTime DOC_DATETIME
		{
			get
			{
				return this._DOC_DATETIME;
			}
			set
			{
				if ((this._DOC_DATETIME != value))
				{
					this.SendPropertyChanging();
					this._DOC_DATETIME = value;
					this.SendPropertyChanged("DOC_DATETIME");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DOC_AUTHOR", DbType="NVarChar(50)")]
		public string DOC_AUTHOR
		{
			get
			{
				return this._DOC_AUTHOR;
			}
			set
			{
				if ((this._DOC_AUTHOR != value))
				{
					this.SendPropertyChanging();
					this._DOC_AUTHOR = value;
					this.SendPropertyChanged("DOC_AUTHOR");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DOC_TAGS", DbType="NVarChar(50)")]
		public string DOC_TAGS
		{
			get
			{
				return this._DOC_TAGS;
			}
			set
			{
				if ((this._DOC_TAGS != value))
				{
					this.SendPropertyChanging();
					this._DOC_TAGS = value;
					this.SendPropertyChanged("DOC_TAGS");
				}
			}
		}
		
		/// <summary>
		/// NText values are left out of the optimistic concurrency check on update, so a concurrent
		/// change to the body alone does not make SubmitChanges report a conflict.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DOC_BODY", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string DOC_BODY
		{
			get
			{
				return this._DOC_BODY;
			}
			set
			{
				if ((this._DOC_BODY != value))
				{
					this.SendPropertyChanging();
					this._DOC_BODY = value;
					this.SendPropertyChanged("DOC_BODY");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised before a field is overwritten so a tracker can copy the original values; with no
		/// subscriber it does nothing.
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
