/*
 * Data-access contract for API documents: fetch one by code, list all, and add, modify or delete,
 * reporting failures through ErrorType.
 */
using System.Collections.Generic;
using OpenAPI.Model.API;
using OpenAPI.Model.Comm;

namespace OpenAPI.IDAL.API
{
    public interface IDocument
    {
        DocumentInfo Get(string doc_cd);
        IList<DocumentInfo> List();
        bool Add(DocumentInfo doc, out ErrorType error);
        bool Modify(DocumentInfo doc, out ErrorType error);
        bool Delete(string doc_cd, out ErrorType error);
    }
}
