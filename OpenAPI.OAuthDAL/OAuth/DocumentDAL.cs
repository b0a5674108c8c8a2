/*
 * Creates, reads, updates and deletes DocumentInfo records keyed by DOC_CD through a LINQ to SQL
 * data context built from the SQLConnString_OpenAPI connection string. Every method creates a
 * fresh context with GetNewInstance. Add, Modify and Delete first look up the record by its code,
 * then report success as a bool plus an ErrorType out parameter rather than throwing when the
 * database write fails.
 */
using System.Collections.Generic;
using System.Linq;
using OpenAPI.Model.Comm;
using OpenAPI.Model.OAuth;
using OpenAPI.IDAL.OAuth;

namespace OpenAPI.OAuthDAL.OAuth
{
    public class DocumentDAL : OAuthDataContext, IDocument
    {
        public DocumentDAL()
            : base(System.Configuration.ConfigurationManager.ConnectionStrings["SQLConnString_OpenAPI"].ConnectionString)
        {
            // A CommandTimeout of 0 lets commands run with no time limit.
            this.CommandTimeout = 0;
        }

        /// <summary>
        /// Each call returns a separate context with its own change tracking, so an entity loaded
        /// in one method is never tracked by another.
        /// </summary>
        public static DocumentDAL GetNewInstance()
        {
            return new DocumentDAL();
        }

        /// <summary>
        /// 获取文档
        /// </summary>
        public DocumentInfo Get(string doc_cd)
        {
            OAuthDataContext dataContext = DocumentDAL.GetNewInstance();
            // Yields null when no document has this code; SingleOrDefault throws if more than one
            // row matches.
            var doc = dataContext.DocumentInfos.SingleOrDefault(d => d.DOC_CD == doc_cd);

            return doc;
        }

        /// <summary>
        /// 获取文档列表
        /// </summary>
        public IList<DocumentInfo> List()
        {
            OAuthDataContext dataContext = DocumentDAL.GetNewInstance();
            // ToList runs the query at once, so the whole table is loaded before the context goes
            // out of scope.
            var docs = dataContext.DocumentInfos.Select(d => d).ToList();

            return docs;
        }

        /// <summary>
        /// 添加文档
        /// </summary>
        public bool Add(DocumentInfo doc, out OpenAPI.Model.Comm.ErrorType error)
        {
            bool flag = false;
            error = null;
            OAuthDataContext dataContext = DocumentDAL.GetNewInstance();

            // This existence check makes a duplicate code fail with an error instead of an insert;
            // the lookup sits outside the try, so an exception from it reaches the caller.
            var doc_tmp = dataContext.DocumentInfos.SingleOrDefault(d => d.DOC_CD == doc.DOC_CD);
            if (doc_tmp == null)
            {
                try
                {
                    // InsertOnSubmit only queues the row; SubmitChanges sends it, and any
                    // exception there becomes a Database Error result with false.
                    dataContext.DocumentInfos.InsertOnSubmit(doc);
                    dataContext.SubmitChanges();

                    flag = true;
                    error = null;
                }
                catch
                {
                    flag = false;
                    error = OpenAPI.Model.Comm.Error.NewError("", "Database Error");
                }
            }
            else
            {
                flag = false;
                error = OpenAPI.Model.Comm.Error.NewError("", "Exists Document[" + doc.DOC_CD + "]");
            }

            return flag;
        }

        /// <summary>
        /// 修改文档
        /// </summary>
        public bool Modify(DocumentInfo doc, out OpenAPI.Model.Comm.ErrorType error)
        {
            bool flag = false;
            error = null;
            OAuthDataContext dataContext = DocumentDAL.GetNewInstance();

            var doc_tmp = dataContext.DocumentInfos.SingleOrDefault(d => d.DOC_CD == doc.DOC_CD);
            if (doc_tmp != null)
            {
                try
                {
                    // Copies the five editable fields onto the entity this context tracks, so
                    // SubmitChanges writes them; DOC_CD stays as the lookup key and is never
                    // changed.
                    doc_tmp.DOC_SUBJECT = doc.DOC_SUBJECT;
                    doc_tmp.DOC_DATETIME = doc.DOC_DATETIME;
                    doc_tmp.DOC_AUTHOR = doc.DOC_AUTHOR;
                    doc_tmp.DOC_TAGS = doc.DOC_TAGS;
                    doc_tmp.DOC_BODY = doc.DOC_BODY;

                    dataContext.SubmitChanges();

                    flag = true;
                    error = null;
                }
                catch
                {
                    flag = false;
                    error = OpenAPI.Model.Comm.Error.NewError("", "Database Error");
                }
            }
            else
            {
                // A missing code fails here rather than being inserted, so Modify never creates
                // documents.
                flag = false;
                error = OpenAPI.Model.Comm.Error.NewError("", "Not Exists Document[" + doc.DOC_CD + "]");
            }

            return flag;
        }

        /// <summary>
        /// 删除文档
        /// </summary>
        public bool Delete(string doc_cd, out OpenAPI.Model.Comm.ErrorType error)
        {
            bool flag = false;
            error = null;
            OAuthDataContext dataContext = DocumentDAL.GetNewInstance();

            var doc_tmp = dataContext.DocumentInfos.SingleOrDefault(d => d.DOC_CD == doc_cd);
            if (doc_tmp != null)
            {
                try
                {
                    // DeleteOnSubmit is given the entity loaded by this same context, which is the
                    // object it tracks.
                    dataContext.DocumentInfos.DeleteOnSubmit(doc_tmp);
                    dataContext.SubmitChanges();

                    flag = true;
                    error = null;
                }
                catch
                {
                    flag = false;
                    error = OpenAPI.Model.Comm.Error.NewError("", "Database Error");
                }
            }
            else
            {
                flag = false;
                error = OpenAPI.Model.Comm.Error.NewError("", "Not exists document[" + doc_cd + "]");
            }

            return flag;
        }
    }
}
