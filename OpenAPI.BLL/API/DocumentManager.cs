/*
 * Thin static facade over the document data layer: each method hands its arguments unchanged to
 * one shared IDocument and returns that call's result and out error as is.
 */
using System.Collections.Generic;
using OpenAPI.Model.Comm;
using OpenAPI.IDAL.API;
using OpenAPI.DALFactory.API;
using OpenAPI.Model.API;

namespace OpenAPI.BLL.API
{
	public class DocumentManager
	{
		/// <summary>
		/// Built once by the factory when the class is first used; if the factory throws, every
		/// later call fails with a TypeInitializationException.
		/// </summary>
		private static readonly IDocument dal = DataAccess.CreateDocument();

		public static DocumentInfo Get(string doc_cd)
		{
			return dal.Get(doc_cd);
		}

		public static IList<DocumentInfo> List()
		{
			return dal.List();
		}

		public static bool Add(DocumentInfo doc, out ErrorType error)
		{
			return dal.Add(doc, out error);
		}

		public static bool Modify(DocumentInfo doc, out ErrorType error)
		{
			return dal.Modify(doc, out error);
		}

		public static bool Delete(string doc_cd, out ErrorType error)
		{
			return dal.Delete(doc_cd, out error);
		}
    }
}
