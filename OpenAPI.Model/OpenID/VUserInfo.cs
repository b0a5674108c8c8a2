/*
 * Maps rows of the dbo.V_OpenID_User view for LINQ to SQL, one property per column. Each column
 * attribute names a private Storage field, so LINQ to SQL writes those fields directly when it
 * loads rows rather than going through the setters. The setters assign only when the value differs
 * and raise no change notifications.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data;
namespace OpenAPI.Model.OpenID
{
    [global::System.Data.Linq.Mapping.TableAttribute(Name = "dbo.V_OpenID_User")]
    public class VUserInfo
    {
        private string _USER_ID;

        private string _NICK_NAME;

        private string _USER_TOKEN;

        private string _USER_TOKEN_SECRET;

        private string _EMAIL;

        private int _STATUS;

        /// <summary>
        /// LINQ to SQL needs this parameterless constructor to create instances when reading rows.
        /// </summary>
        public VUserInfo()
        {
        }

        /// <summary>
        /// No column is marked IsPrimaryKey, so the DataContext cannot submit inserts, updates or
        /// deletes for this type.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_USER_ID", DbType = "VarChar(32) NOT NULL", CanBeNull = false)]
        public string USER_ID
        {
            get
            {
                return this._USER_ID;
            }
            set
            {
                // For strings, != compares contents, so assigning an equal string leaves the field
                // untouched.
                if ((this._USER_ID != value))
                {
                    this._USER_ID = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_NICK_NAME", DbType = "NVarChar(50) NOT NULL", CanBeNull = false)]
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
                    this._NICK_NAME = value;
                }
            }
        }

        /// <summary>
        /// Without CanBeNull = false this column is nullable, so USER_TOKEN can come back null.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_USER_TOKEN", DbType = "VarChar(32)")]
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
                    this._USER_TOKEN = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_USER_TOKEN_SECRET", DbType = "VarChar(32)")]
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
                    this._USER_TOKEN_SECRET = value;
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_EMAIL", DbType = "VarChar(255) NOT NULL", CanBeNull = false)]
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
                    this._EMAIL = value;
                }
            }
        }

        /// <summary>
        /// The column is NOT NULL and the property is a plain int, which has no way to hold a
        /// database NULL.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_STATUS", DbType = "Int NOT NULL")]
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
                    this._STATUS = value;
                }
            }
        }
    }

}
