/*
 * Opens LINQ to SQL access to the OpenAPI database and exposes typed tables for four entity types
 * whose mappings are read from their attributes. Each constructor only chooses a connection and a
 * mapping source and passes them to DataContext.
 */
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using OpenAPI.Model.API;
namespace OpenAPI.Model.OAuth
{
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="OpenAPI")]
	public class OAuthDataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// Shared by every instance built without an explicit mapping source, so the attribute
		/// metadata is read once and reused.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();

		/// <summary>
		/// Takes the connection string from the project's settings.
		/// </summary>
		public OAuthDataContext() : 
				base(global::OpenAPI.Model.Properties.Settings.Default.OpenAPIConnectionString, mappingSource)
		{
		}
		
		public OAuthDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}
		
		public OAuthDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		/// <summary>
		/// The parameter hides the static field, so the caller's mapping source is the one used.
		/// </summary>
		public OAuthDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		public OAuthDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}
		
		/// <summary>
		/// Other attributed types, such as DocumentInfo, have no property here but can still be
		/// queried through GetTable&lt;T&gt;.
		/// </summary>
		public System.Data.Linq.Table<ConsumerInfo> ConsumerInfos
		{
			get
			{
				return this.GetTable<ConsumerInfo>();
			}
		}
		
		public System.Data.Linq.Table<ConsumerLevelInfo> ConsumerLevelInfos
		{
			get
			{
				return this.GetTable<ConsumerLevelInfo>();
			}
		}
		
		public System.Data.Linq.Table<AuthorizeTokenInfo> AuthorizeTokenInfos
		{
			get
			{
				return this.GetTable<AuthorizeTokenInfo>();
			}
		}
		
		public System.Data.Linq.Table<MethodInLevelInfo> MethodInLevelInfos
		{
			get
			{
				return this.GetTable<MethodInLevelInfo>();
			}
		}
	}
}
