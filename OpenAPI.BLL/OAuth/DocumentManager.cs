/*
 * Exposes static operations to fetch, list, add, change and remove document records by code,
 * passing each call straight to a data-access object.
 */
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using OpenAPI.DALFactory;
using OpenAPI.IDAL;
using OpenAPI.Model;
using OpenAPI.Model.Comm;
using OpenAPI.Model.OAuth;

namespace OpenAPI.BLL.OAuth
{
	public class DocumentManager
	{
		/// <summary>
		/// Built once by the factory when the type initializes; every method forwards to this one
		/// instance.
		/// </summary>
		private static readonly OpenAPI.IDAL.OAuth.IDocument dal = OpenAPI.DALFactory.OAuth.DataAccess.CreateDocument();

		public static DocumentInfo Get( string doc_cd)
		{
			return dal.Get(doc_cd);
		}

		public static IList<DocumentInfo> List()
		{
			return dal.List();
		}

		public static bool Add( DocumentInfo doc,out ErrorType error)
		{
			return dal.Add(doc, out error);
		}

		public static bool Modify( DocumentInfo doc,out ErrorType error)
		{
			return dal.Modify(doc, out error);
		}

		public static bool Delete( string doc_cd,out ErrorType error)
		{
			return dal.Delete(doc_cd, out error);
		}
	}
}
