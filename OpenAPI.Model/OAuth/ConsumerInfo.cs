/*
 * Maps four database tables for OAuth consumers, consumer levels, authorize tokens and
 * level-to-API-method links onto LINQ to SQL entity classes. Each class keeps one private field
 * per column, and the Column attributes tie each field to its column type and key role. Every
 * property setter follows the same order: compare with the current value, call the partial
 * Changing hook, raise PropertyChanging, assign, raise PropertyChanged with the property name,
 * then call the partial Changed hook. A DataContext subscribes to these events to learn which
 * entities were modified before SubmitChanges.
 */
namespace OpenAPI.Model.OAuth
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.OAUTH_CONSUMER")]
	public partial class ConsumerInfo : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance serves every PropertyChanging event of every ConsumerInfo, because
		/// the event never names the property that is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		/// <summary>
		/// Backs the primary key. The other string fields start as null on a new object even though
		/// their columns are NOT NULL, so callers must set them before inserting.
		/// </summary>
		private string _OAUTH_CONSUMER_KEY;
		private string _OAUTH_CONSUMER_SECRET;
		private string _CONSUMER_REQUEST_URL;
		private string _CONSUMER_CALLBACK_URL;
		/// <summary>
		/// Starts at 0 on a new object, so setting CONSUMER_STATUS to 0 right after construction
		/// fails the inequality test and raises no events.
		/// </summary>
		private int _CONSUMER_STATUS;
		private string _CONSUMER_NAME;
		private string _CONSUMER_EMAIL;
		private string _CONSUMER_LEVEL;

		#region Extensibility Method Definitions
		/// <summary>
		/// These hooks cost nothing unless another part of this partial class gives them a body;
		/// Changing hooks receive the incoming value while the field still holds the old one.
		/// </summary>
		partial void OnCreated();
		partial void OnOAUTH_CONSUMER_KEYChanging(string value);
		partial void OnOAUTH_CONSUMER_KEYChanged();
		partial void OnOAUTH_CONSUMER_SECRETChanging(string value);
		partial void OnOAUTH_CONSUMER_SECRETChanged();
		partial void OnCONSUMER_REQUEST_URLChanging(string value);
		partial void OnCONSUMER_REQUEST_URLChanged();
		partial void OnCONSUMER_CALLBACK_URLChanging(string value);
		partial void OnCONSUMER_CALLBACK_URLChanged();
		partial void OnCONSUMER_STATUSChanging(int value);
		partial void OnCONSUMER_STATUSChanged();
		partial void OnCONSUMER_NAMEChanging(string value);
		partial void OnCONSUMER_NAMEChanged();
		partial void OnCONSUMER_EMAILChanging(string value);
		partial void OnCONSUMER_EMAILChanged();
		partial void OnCONSUMER_LEVELChanging(string value);
		partial void OnCONSUMER_LEVELChanged();
		#endregion

		/// <summary>
		/// Does nothing but run OnCreated, so every field keeps its default until it is set.
		/// </summary>
		public ConsumerInfo()
		{
			OnCreated();
		}

		/// <summary>
		/// Because Storage names the field, LINQ to SQL writes loaded values straight into it,
		/// which bypasses the setter, its hooks and both events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OAUTH_CONSUMER_KEY", DbType="VarChar(32) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string OAUTH_CONSUMER_KEY
		{
			get
			{
				return this._OAUTH_CONSUMER_KEY;
			}
			set
			{
				// String inequality compares text, so assigning an equal string raises nothing;
				// null and an empty string count as different, so switching between them does
				// notify.
				if ((this._OAUTH_CONSUMER_KEY != value))
				{
					this.OnOAUTH_CONSUMER_KEYChanging(value);
					// Raised before the assignment so that subscribers such as the DataContext can
					// still read the old value and record the original state.
					this.SendPropertyChanging();
					this._OAUTH_CONSUMER_KEY = value;
					// Raised only after the field holds the new value, so handlers reading the
					// property see the update.
					this.SendPropertyChanged("OAUTH_CONSUMER_KEY");
					this.OnOAUTH_CONSUMER_KEYChanged();
				}
			}
		}

		/// <summary>
		/// Declared as a 32-character non-null column like the key; strings longer than the column
		/// are not checked here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OAUTH_CONSUMER_SECRET", DbType="VarChar(32) NOT NULL", CanBeNull=false)]
		public string OAUTH_CONSUMER_SECRET
		{
			get
			{
				return this._OAUTH_CONSUMER_SECRET;
			}
			set
			{
				if ((this._OAUTH_CONSUMER_SECRET != value))
				{
					this.OnOAUTH_CONSUMER_SECRETChanging(value);
					this.SendPropertyChanging();
					this._OAUTH_CONSUMER_SECRET = value;
					this.SendPropertyChanged("OAUTH_CONSUMER_SECRET");
					this.OnOAUTH_CONSUMER_SECRETChanged();
				}
			}
		}

		/// <summary>
		/// Holds up to 300 characters in the database; the setter itself does not check length or
		/// format.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CONSUMER_REQUEST_URL", DbType="VarChar(300) NOT NULL", CanBeNull=false)]
		public string CONSUMER_REQUEST_URL
		{
			get
			{
				return this._CONSUMER_REQUEST_URL;
			}
			set
			{
				if ((this._CONSUMER_REQUEST_URL != value))
				{
					this.OnCONSUMER_REQUEST_URLChanging(value);
					this.SendPropertyChanging();
					this._CONSUMER_REQUEST_URL = value;
					this.SendPropertyChanged("CONSUMER_REQUEST_URL");
					this.OnCONSUMER_REQUEST_URLChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CONSUMER_CALLBACK_URL", DbType="VarChar(300) NOT NULL", CanBeNull=false)]
		public string CONSUMER_CALLBACK_URL
		{
			get
			{
				return this._CONSUMER_CALLBACK_URL;
			}
			set
			{
				if ((this._CONSUMER_CALLBACK_URL != value))
				{
					this.OnCONSUMER_CALLBACK_URLChanging(value);
					this.SendPropertyChanging();
					this._CONSUMER_CALLBACK_URL = value;
					this.SendPropertyChanged("CONSUMER_CALLBACK_URL");
					this.OnCONSUMER_CALLBACK_URLChanged();
				}
			}
		}

		/// <summary>
		/// As an int, this column needs no CanBeNull flag, and the property can never hold null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CONSUMER_STATUS", DbType="Int NOT NULL")]
		public int CONSUMER_STATUS
		{
			get
			{
				return this._CONSUMER_STATUS;
			}
			set
			{
				if ((this._CONSUMER_STATUS != value))
				{
					this.OnCONSUMER_STATUSChanging(value);
					this.SendPropertyChanging();
					this._CONSUMER_STATUS = value;
					this.SendPropertyChanged("CONSUMER_STATUS");
					this.OnCONSUMER_STATUSChanged();
				}
			}
		}

		/// <summary>
		/// NVarChar allows Unicode text, unlike the VarChar email and level columns beside it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CONSUMER_NAME", DbType="NVarChar(200) NOT NULL", CanBeNull=false)]
		public string CONSUMER_NAME
		{
			get
			{
				return this._CONSUMER_NAME;
			}
			set
			{
				if ((this._CONSUMER_NAME != value))
				{
					this.OnCONSUMER_NAMEChanging(value);
					this.SendPropertyChanging();
					this._CONSUMER_NAME = value;
					this.SendPropertyChanged("CONSUMER_NAME");
					this.OnCONSUMER_NAMEChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CONSUMER_EMAIL", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string CONSUMER_EMAIL
		{
			get
			{
				return this._CONSUMER_EMAIL;
			}
			set
			{
				if ((this._CONSUMER_EMAIL != value))
				{
					this.OnCONSUMER_EMAILChanging(value);
					this.SendPropertyChanging();
					this._CONSUMER_EMAIL = value;
					this.SendPropertyChanged("CONSUMER_EMAIL");
					this.OnCONSUMER_EMAILChanged();
				}
			}
		}

		/// <summary>
		/// Holds text of the same VarChar(50) type as the key of ConsumerLevelInfo and the level
		/// column of MethodInLevelInfo, but no association between these classes is declared.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CONSUMER_LEVEL", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string CONSUMER_LEVEL
		{
			get
			{
				return this._CONSUMER_LEVEL;
			}
			set
			{
				if ((this._CONSUMER_LEVEL != value))
				{
					this.OnCONSUMER_LEVELChanging(value);
					this.SendPropertyChanging();
					this._CONSUMER_LEVEL = value;
					this.SendPropertyChanged("CONSUMER_LEVEL");
					this.OnCONSUMER_LEVELChanged();
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Checks for subscribers so that an object with no listeners, such as one created outside
		/// a DataContext, can still be modified.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// Allocates fresh event arguments on every call because, unlike the changing event, this
		/// one carries the property name.
		/// </summary>
		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.OAUTH_CONSUMER_LEVEL")]
	public partial class ConsumerLevelInfo : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One instance is shared across all ConsumerLevelInfo objects, because every changing
		/// notification is sent without a property name.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private string _CONSUMER_LEVEL;
		private string _CONSUMER_LEVEL_NAME;
		private string _CONSUMER_LEVEL_DESC;

		#region Extensibility Method Definitions
		partial void OnCreated();
		partial void OnCONSUMER_LEVELChanging(string value);
		partial void OnCONSUMER_LEVELChanged();
		partial void OnCONSUMER_LEVEL_NAMEChanging(string value);
		partial void OnCONSUMER_LEVEL_NAMEChanged();
		partial void OnCONSUMER_LEVEL_DESCChanging(string value);
		partial void OnCONSUMER_LEVEL_DESCChanged();
		#endregion

		/// <summary>
		/// Only runs the OnCreated hook; every field starts as null.
		/// </summary>
		public ConsumerLevelInfo()
		{
			OnCreated();
		}

		/// <summary>
		/// The level code alone is the primary key, so the DataContext identifies each level row by
		/// this string.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CONSUMER_LEVEL", DbType="VarChar(50) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string CONSUMER_LEVEL
		{
			get
			{
				return this._CONSUMER_LEVEL;
			}
			set
			{
				if ((this._CONSUMER_LEVEL != value))
				{
					this.OnCONSUMER_LEVELChanging(value);
					this.SendPropertyChanging();
					this._CONSUMER_LEVEL = value;
					this.SendPropertyChanged("CONSUMER_LEVEL");
					this.OnCONSUMER_LEVELChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CONSUMER_LEVEL_NAME", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		public string CONSUMER_LEVEL_NAME
		{
			get
			{
				return this._CONSUMER_LEVEL_NAME;
			}
			set
			{
				if ((this._CONSUMER_LEVEL_NAME != value))
				{
					this.OnCONSUMER_LEVEL_NAMEChanging(value);
					this.SendPropertyChanging();
					this._CONSUMER_LEVEL_NAME = value;
					this.SendPropertyChanged("CONSUMER_LEVEL_NAME");
					this.OnCONSUMER_LEVEL_NAMEChanged();
				}
			}
		}

		/// <summary>
		/// The only column in this class without NOT NULL, so null is a valid stored value here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CONSUMER_LEVEL_DESC", DbType="NVarChar(1000)")]
		public string CONSUMER_LEVEL_DESC
		{
			get
			{
				return this._CONSUMER_LEVEL_DESC;
			}
			set
			{
				if ((this._CONSUMER_LEVEL_DESC != value))
				{
					this.OnCONSUMER_LEVEL_DESCChanging(value);
					this.SendPropertyChanging();
					this._CONSUMER_LEVEL_DESC = value;
					this.SendPropertyChanged("CONSUMER_LEVEL_DESC");
					this.OnCONSUMER_LEVEL_DESCChanged();
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Same pattern as in ConsumerInfo: with no handlers attached, the change is applied
		/// without notification.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.OAUTH_AUTHORIZE_TOKEN")]
	public partial class AuthorizeTokenInfo : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Shared, nameless changing arguments, used the same way as in the other classes.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private string _OAUTH_CONSUMER_KEY;
		private string _OAUTH_TOKEN;
		private string _OAUTH_TOKEN_SECRET;
		/// <summary>
		/// An int status code; this class does not define what its values mean.
		/// </summary>
		private int _OAUTH_TOKEN_STATUS;
		/// <summary>
		/// Both timestamps are 64-bit to match the BigInt columns and start at 0 on a new object;
		/// their unit is not defined in this class.
		/// </summary>
		private long _OAUTH_TOKEN_REQUEST_TIMESTAMP;
		private long _OAUTH_TOKEN_AUTHORIZE_TIMESTAMP;
		private string _OAUTH_NONCE;

		#region Extensibility Method Definitions
		partial void OnCreated();
		partial void OnOAUTH_CONSUMER_KEYChanging(string value);
		partial void OnOAUTH_CONSUMER_KEYChanged();
		partial void OnOAUTH_TOKENChanging(string value);
		partial void OnOAUTH_TOKENChanged();
		partial void OnOAUTH_TOKEN_SECRETChanging(string value);
		partial void OnOAUTH_TOKEN_SECRETChanged();
		partial void OnOAUTH_TOKEN_STATUSChanging(int value);
		partial void OnOAUTH_TOKEN_STATUSChanged();
		partial void OnOAUTH_TOKEN_REQUEST_TIMESTAMPChanging(long value);
		partial void OnOAUTH_TOKEN_REQUEST_TIMESTAMPChanged();
		partial void OnOAUTH_TOKEN_AUTHORIZE_TIMESTAMPChanging(long value);
		partial void OnOAUTH_TOKEN_AUTHORIZE_TIMESTAMPChanged();
		partial void OnOAUTH_NONCEChanging(string value);
		partial void OnOAUTH_NONCEChanged();
		#endregion

		/// <summary>
		/// Only runs the OnCreated hook, leaving the strings null and the numeric fields at 0.
		/// </summary>
		public AuthorizeTokenInfo()
		{
			OnCreated();
		}

		/// <summary>
		/// The consumer key alone is marked as the primary key, so within one DataContext, rows
		/// sharing a consumer key resolve to the same tracked object.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OAUTH_CONSUMER_KEY", DbType="VarChar(32) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string OAUTH_CONSUMER_KEY
		{
			get
			{
				return this._OAUTH_CONSUMER_KEY;
			}
			set
			{
				if ((this._OAUTH_CONSUMER_KEY != value))
				{
					this.OnOAUTH_CONSUMER_KEYChanging(value);
					this.SendPropertyChanging();
					this._OAUTH_CONSUMER_KEY = value;
					this.SendPropertyChanged("OAUTH_CONSUMER_KEY");
					this.OnOAUTH_CONSUMER_KEYChanged();
				}
			}
		}

		/// <summary>
		/// The token column is not part of the key mapping, so changing it on a tracked object is
		/// handled as an update to the row found by consumer key.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OAUTH_TOKEN", DbType="VarChar(32) NOT NULL", CanBeNull=false)]
		public string OAUTH_TOKEN
		{
			get
			{
				return this._OAUTH_TOKEN;
			}
			set
			{
				if ((this._OAUTH_TOKEN != value))
				{
					this.OnOAUTH_TOKENChanging(value);
					this.SendPropertyChanging();
					this._OAUTH_TOKEN = value;
					this.SendPropertyChanged("OAUTH_TOKEN");
					this.OnOAUTH_TOKENChanged();
				}
			}
		}

		/// <summary>
		/// A 32-character non-null column, like the token.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OAUTH_TOKEN_SECRET", DbType="VarChar(32) NOT NULL", CanBeNull=false)]
		public string OAUTH_TOKEN_SECRET
		{
			get
			{
				return this._OAUTH_TOKEN_SECRET;
			}
			set
			{
				if ((this._OAUTH_TOKEN_SECRET != value))
				{
					this.OnOAUTH_TOKEN_SECRETChanging(value);
					this.SendPropertyChanging();
					this._OAUTH_TOKEN_SECRET = value;
					this.SendPropertyChanged("OAUTH_TOKEN_SECRET");
					this.OnOAUTH_TOKEN_SECRETChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OAUTH_TOKEN_STATUS", DbType="Int NOT NULL")]
		public int OAUTH_TOKEN_STATUS
		{
			get
			{
				return this._OAUTH_TOKEN_STATUS;
			}
			set
			{
				if ((this._OAUTH_TOKEN_STATUS != value))
				{
					this.OnOAUTH_TOKEN_STATUSChanging(value);
					this.SendPropertyChanging();
					this._OAUTH_TOKEN_STATUS = value;
					this.SendPropertyChanged("OAUTH_TOKEN_STATUS");
					this.OnOAUTH_TOKEN_STATUSChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OAUTH_TOKEN_REQUEST_TIMESTAMP", DbType="BigInt NOT NULL")]
		public long OAUTH_TOKEN_REQUEST_TIMESTAMP
		{
			get
			{
				return this._OAUTH_TOKEN_REQUEST_TIMESTAMP;
			}
			set
			{
				// Long values are compared numerically, so setting the same number again raises no
				// events.
				if ((this._OAUTH_TOKEN_REQUEST_TIMESTAMP != value))
				{
					this.OnOAUTH_TOKEN_REQUEST_TIMESTAMPChanging(value);
					this.SendPropertyChanging();
					this._OAUTH_TOKEN_REQUEST_TIMESTAMP = value;
					this.SendPropertyChanged("OAUTH_TOKEN_REQUEST_TIMESTAMP");
					this.OnOAUTH_TOKEN_REQUEST_TIMESTAMPChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OAUTH_TOKEN_AUTHORIZE_TIMESTAMP", DbType="BigInt NOT NULL")]
		public long OAUTH_TOKEN_AUTHORIZE_TIMESTAMP
		{
			get
			{
				return this._OAUTH_TOKEN_AUTHORIZE_TIMESTAMP;
			}
			set
			{
				if ((this._OAUTH_TOKEN_AUTHORIZE_TIMESTAMP != value))
				{
					this.OnOAUTH_TOKEN_AUTHORIZE_TIMESTAMPChanging(value);
					this.SendPropertyChanging();
					this._OAUTH_TOKEN_AUTHORIZE_TIMESTAMP = value;
					this.SendPropertyChanged("OAUTH_TOKEN_AUTHORIZE_TIMESTAMP");
					this.OnOAUTH_TOKEN_AUTHORIZE_TIMESTAMPChanged();
				}
			}
		}

		/// <summary>
		/// Nullable column, so a token row may have no nonce; values longer than 50 characters are
		/// not checked here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OAUTH_NONCE", DbType="VarChar(50)")]
		public string OAUTH_NONCE
		{
			get
			{
				return this._OAUTH_NONCE;
			}
			set
			{
				if ((this._OAUTH_NONCE != value))
				{
					this.OnOAUTH_NONCEChanging(value);
					this.SendPropertyChanging();
					this._OAUTH_NONCE = value;
					this.SendPropertyChanged("OAUTH_NONCE");
					this.OnOAUTH_NONCEChanged();
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the changing notification only when a handler is attached.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// Sends the name of the changed property so that handlers can tell which column changed.
		/// </summary>
		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.API_METHOD_IN_LEVEL")]
	public partial class MethodInLevelInfo : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Shared, nameless changing arguments, used the same way as in the other classes.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private string _CONSUMER_LEVEL;
		private string _API_METHOD;

		#region Extensibility Method Definitions
		partial void OnCreated();
		partial void OnCONSUMER_LEVELChanging(string value);
		partial void OnCONSUMER_LEVELChanged();
		partial void OnAPI_METHODChanging(string value);
		partial void OnAPI_METHODChanged();
		#endregion

		/// <summary>
		/// Only runs the OnCreated hook, so both key parts start as null.
		/// </summary>
		public MethodInLevelInfo()
		{
			OnCreated();
		}

		/// <summary>
		/// Together with API_METHOD, forms a composite primary key, so each level and method pair
		/// can appear only once, while one level may list many methods.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CONSUMER_LEVEL", DbType="VarChar(50) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string CONSUMER_LEVEL
		{
			get
			{
				return this._CONSUMER_LEVEL;
			}
			set
			{
				if ((this._CONSUMER_LEVEL != value))
				{
					this.OnCONSUMER_LEVELChanging(value);
					this.SendPropertyChanging();
					this._CONSUMER_LEVEL = value;
					this.SendPropertyChanged("CONSUMER_LEVEL");
					this.OnCONSUMER_LEVELChanged();
				}
			}
		}

		/// <summary>
		/// The second half of the composite key; a row is identified only when both strings are
		/// set.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_API_METHOD", DbType="VarChar(50) NOT NULL", CanBeNull=false, IsPrimaryKey=true)]
		public string API_METHOD
		{
			get
			{
				return this._API_METHOD;
			}
			set
			{
				if ((this._API_METHOD != value))
				{
					this.OnAPI_METHODChanging(value);
					this.SendPropertyChanging();
					this._API_METHOD = value;
					this.SendPropertyChanged("API_METHOD");
					this.OnAPI_METHODChanged();
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Same null-checked pattern as in the other classes; it is virtual, so a subclass can
		/// change how notifications are raised.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// Creates named event arguments on each call, after the field has been assigned.
		/// </summary>
		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
