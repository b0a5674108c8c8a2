/*
 * LINQ to SQL context for OpenID data, exposing the user, user-token and VUserInfo tables. The
 * connection string passed in chooses the database, and the static mapping source is shared across
 * instances.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace OpenAPI.Model.OpenID
{
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="OpenAPI")]
	public class OpenIDDataContext : System.Data.Linq.DataContext
	{
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();

		public OpenIDDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}

		public System.Data.Linq.Table<UserInfo> UserInfos
		{
			get
			{
				return this.GetTable<UserInfo>();
			}
		}

		public System.Data.Linq.Table<UserTokenInfo> UserTokenInfos
		{
			get
			{
				return this.GetTable<UserTokenInfo>();
			}
		}

		public System.Data.Linq.Table<VUserInfo> VUserInfos
		{
			get
			{
				return this.GetTable<VUserInfo>();
			}
		}
	}
}
