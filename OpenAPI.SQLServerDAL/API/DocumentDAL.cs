/*
 * Reads, adds, changes and deletes document records in SQL Server through a LINQ to SQL data
 * context, matching records by their DOC_CD code. Each method makes its own fresh context with
 * GetNewInstance, so calls share no tracked state. The write methods return a bool and pass
 * problems back through an ErrorType out parameter: a missing or duplicate code gets a specific
 * message, and any exception becomes a generic "Database Error".
 */
using System.Collections.Generic;
using System.Linq;

using OpenAPI.Model;
using OpenAPI.Model.API;
using OpenAPI.Model.Comm;

using System.Data;

namespace OpenAPI.SQLServerDAL.API
{
    public class DocumentDAL : APIDataContext, OpenAPI.IDAL.API.IDocument
    {
        public DocumentDAL()
            : base(System.Configuration.ConfigurationManager.ConnectionStrings["SQLConnString_OpenAPI"].ConnectionString)
        {
            // A command timeout of 0 means database commands have no time limit.
            this.CommandTimeout = 0;
        }
        public static DocumentDAL GetNewInstance()
        {
            return new DocumentDAL();
        }

        public DocumentInfo Get(string doc_cd)
        {
            APIDataContext ctx = DocumentDAL.GetNewInstance();
            DocumentInfo doc = ctx.DocumentInfos
                .SingleOrDefault(d => d.DOC_CD == doc_cd);
            return doc;
        }
        public IList<DocumentInfo> List()
        {
            APIDataContext ctx = DocumentDAL.GetNewInstance();
            // Loads every document row into memory at once.
            return ctx.DocumentInfos.Select(d => d).ToList<DocumentInfo>();
        }
        public bool Add(DocumentInfo doc, out ErrorType error)
        {
            bool result = false;
            error = null;
            APIDataContext ctx = DocumentDAL.GetNewInstance();
            // Checking first means a duplicate code gets an "Exists Document" message rather than
            // a database exception.
            DocumentInfo doc_obj = ctx.DocumentInfos.SingleOrDefault(d => d.DOC_CD == doc.DOC_CD);

            if (doc_obj == null)
            {
                try
                {
                    ctx.DocumentInfos.InsertOnSubmit(doc);
                    ctx.SubmitChanges();

                    result = true;
                    error = null;
                }
                catch
                {
                    // Every exception ends up here, and the exception's own message is dropped.
                    result = false;
                    error = Error.NewError("", "Database Error");
                }
            }
            else
            {
                result = false;
                error = Error.NewError("", "Exists Document[" + doc.DOC_CD + "]");
            }
            return result;
        }
        /// <summary>
        /// 不修改doc_cd, doc_menu, doc_insert_dt, doc_update_dt
        /// </summary>
        public bool Modify(DocumentInfo doc, out ErrorType error)
        {
            bool result = false;
            error = null;
            APIDataContext ctx = DocumentDAL.GetNewInstance();
            DocumentInfo doc_obj = ctx.DocumentInfos.SingleOrDefault(d => d.DOC_CD == doc.DOC_CD);

            if (doc_obj != null)
            {
                try
                {
                    // Only these five fields are copied. The loaded entity is tracked by ctx, so
                    // SubmitChanges writes only the columns that changed.
                    doc_obj.DOC_SUBJECT = doc.DOC_SUBJECT;
                    doc_obj.DOC_DATETIME = doc.DOC_DATETIME;
                    doc_obj.DOC_AUTHOR = doc.DOC_AUTHOR;
                    doc_obj.DOC_TAGS = doc.DOC_TAGS;
                    doc_obj.DOC_BODY = doc.DOC_BODY;
                    ctx.SubmitChanges();
                    result = true;
                    error = null;
                }
                catch
                {
                    result = false;
                    error = Error.NewError("", "Database Error");
                }
            }
            else
            {
                result = false;
                // When the code is not found, the database is left unchanged.
                error = Error.NewError("", "Not Exists Document[" + doc.DOC_CD + "]");
            }

            return result;
        }
        public bool Delete(string doc_cd, out ErrorType error)
        {
            bool result = false;
            error = null;
            APIDataContext ctx = DocumentDAL.GetNewInstance();
            DocumentInfo doc_obj = ctx.DocumentInfos.SingleOrDefault(d => d.DOC_CD == doc_cd);

            if (doc_obj != null)
            {
                try
                {
                    // Deletes the entity that this same context loaded, because DeleteOnSubmit
                    // needs an entity attached to that context.
                    ctx.DocumentInfos.DeleteOnSubmit(doc_obj);
                    ctx.SubmitChanges();
                    result = true;
                    error = null;
                }
                catch
                {
                    result = false;
                    error = Error.NewError("", "Database Error");
                }
            }
            else
            {
                result = false;
                error = Error.NewError("", "Not exists document[" + doc_cd + "]");
            }

            return result;
        }

    }
}
