/*
 * LINQ to SQL context for the API catalog. Each property returns the table for one mapped row
 * type: method categories, methods, signed and unsigned arguments, and documents. Mapping is read
 * from attributes on those classes.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace OpenAPI.Model.API
{
	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="OpenAPI")]
	public class APIDataContext : System.Data.Linq.DataContext
	{
		/// <summary>
		/// Static, so every context shares one attribute mapping source instead of building one per
		/// instance.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();

		public APIDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}

		public System.Data.Linq.Table<MethodCategoryInfo> MethodCategoryInfos
		{
			get
			{
				return this.GetTable<MethodCategoryInfo>();
			}
		}

		public System.Data.Linq.Table<MethodInfo> MethodInfos
		{
			get
			{
				return this.GetTable<MethodInfo>();
			}
		}

		public System.Data.Linq.Table<MethodSignArgumentInfo> MethodSignArgumentInfos
		{
			get
			{
				return this.GetTable<MethodSignArgumentInfo>();
			}
		}

		public System.Data.Linq.Table<MethodUnSignArgumentInfo> MethodUnSignArgumentInfos
		{
			get
			{
				return this.GetTable<MethodUnSignArgumentInfo>();
			}
		}

		public System.Data.Linq.Table<DocumentInfo> DocumentInfos
		{
			get
			{
				return this.GetTable<DocumentInfo>();
			}
		}
	}
}
