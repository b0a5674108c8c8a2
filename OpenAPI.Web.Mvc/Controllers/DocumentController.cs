/*
 * Serves API documentation pages and manages stored documents through MVC actions. Index, Modify
 * and Pop_DocView fetch a stored DocumentInfo by its code through DocumentManager and pass it to a
 * view. Doc instead builds a document on the fly: it loads a method and its two argument lists
 * from MethodManager and renders them into an HTML template read from disk. The POST actions for
 * Add, Modify and Delete read form fields, check the required ones in a fixed order, call
 * DocumentManager, and reply with a ResultInfo serialized as JSON. Every action passes through
 * AuthFilter and ExceptionFilter, and those marked ManagerAuthFilter also pass through that
 * filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Mvc.Ajax;
using System.Text;

using Utility;
using OpenAPI.Model.Comm;
using OpenAPI.Model.OAuth;
using OpenAPI.BLL.OAuth;
using OpenAPI.BLL.API;
using OpenAPI.Model.API;
using OpenAPI.Web;
using OpenAPI.Web.Mvc;
using OpenAPI.Web.Mvc.Helper;
using OpenAPI.Web.Mvc.Filter;
using System.IO;

namespace OpenAPI.Web.Mvc.Controllers
{
    [AuthFilter]
    [ExceptionFilter]
    public class DocumentController : Controller
    {
        /// <summary>
        /// Index
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Index(string id)
        {
            string cd = id;

            DocumentInfo item = new DocumentInfo();

            // The freshly built DocumentInfo is replaced by whatever DocumentManager.Get returns,
            // so the view receives exactly that result.
            item = DocumentManager.Get(cd);

            return View(item);
        }

        [HttpGet]
        public ActionResult Doc(string id)
        {
            string cd = id;

            // Stays an empty DocumentInfo when no method matches the code, so the view renders a
            // blank document instead of failing.
            DocumentInfo item = new DocumentInfo();

            // The route id is used as the method name for all three MethodManager lookups.
            MethodInfo method = MethodManager.GetMethod(cd);

            if (method != null)
            {
                IList<MethodUnSignArgumentInfo> unSignArguments = MethodManager.GetUnSignArguments(cd);

                IList<MethodSignArgumentInfo> signArguments = MethodManager.GetSignArguments(cd);

                item = GetDoc(cd,method, unSignArguments, signArguments);
            }

            return View(item);
        }

        /// <summary>
        /// Renders a method's documentation by plain text substitution on API_Document.htm. Each
        /// repeating block between its BEGIN and END markers is cut out, one filled copy is made
        /// per argument, and the whole original block, markers included, is swapped for the joined
        /// copies. The method-level placeholders are filled last.
        /// </summary>
        private DocumentInfo GetDoc(string method_name,MethodInfo method,IList<MethodUnSignArgumentInfo> unSignArguments,IList<MethodSignArgumentInfo> signArguments)
        {
            // A missing TEMPLATE_PATH setting makes the indexer return null and ToString throw.
            // The path is joined to the file name by plain concatenation, so the setting must end
            // with a directory separator.
            string templatePath = System.Configuration.ConfigurationManager.AppSettings["TEMPLATE_PATH"].ToString();

            ///读取模板
            string templateName = "API_Document.htm";

            string template = "";
            using (StreamReader sr = new StreamReader(templatePath + templateName, Encoding.UTF8))
            {
                template = sr.ReadToEnd();
                sr.Close();
            }

            ///unSign
            int start = template.IndexOf("<@--WHILE_UN_SIGN_BEGIN-->");

            int end = template.IndexOf("<@--WHILE_UN_SIGN_END-->");

            // The length runs from the begin marker through the last character of the end marker.
            // For example, with start 100, end 400 and the 24-character end marker, the block
            // covers characters 100 to 423, a length of 324.
            string unSignArgumentSubTemplate = template.Substring(start, (end + "<@--WHILE_UN_SIGN_END-->".Length - start));

            // The unstripped block stays in unSignArgumentSubTemplate because that exact text is
            // searched for later, when the rendered rows are spliced back into the page.
            string unSignArgumntBodyTemplate = unSignArgumentSubTemplate;

            unSignArgumntBodyTemplate = unSignArgumntBodyTemplate.Replace("<@--WHILE_UN_SIGN_BEGIN-->", "");
            unSignArgumntBodyTemplate = unSignArgumntBodyTemplate.Replace("<@--WHILE_UN_SIGN_END-->", "");

            string unSignDocBodyString = "";

            // Each argument appends one filled copy, so an empty list yields an empty string and
            // the block vanishes from the page.
            foreach (var item in unSignArguments)
            {
                string tempContent = unSignArgumntBodyTemplate;

                // String.Replace treats a null replacement as empty, so a null argument field
                // simply removes its placeholder.
                tempContent = tempContent.Replace("<@--UN_SIGN_ARGUMENT_NAME-->", item.ARGUMENT_NAME);
                tempContent = tempContent.Replace("<@--UN_SIGN_ARGUMENT_DATATYPE-->", item.ARGUMENT_DATATYPE);
                tempContent = tempContent.Replace("<@--UN_SIGN_ARGUMENT_VALUE-->", item.ARGUMENT_VALUE);
                tempContent = tempContent.Replace("<@--UN_SIGN_ARGUMENT_DESC-->", item.ARGUMENT_DESC);

                unSignDocBodyString += tempContent;
            }

            ///sign
            int start_sign = template.IndexOf("<@--WHILE_SIGN_BEGIN-->");

            int end_sign = template.IndexOf("<@--WHILE_SIGN_END-->");

            // Computes the same span as the unsigned block (begin marker through the end of the
            // end marker); only the grouping of the arithmetic differs.
            string signArgumentSubTemplate = template.Substring(start_sign, (end_sign + ("<@--WHILE_SIGN_END-->".Length - start_sign)));

            string signArgumntBodyTemplate = signArgumentSubTemplate;

            signArgumntBodyTemplate = signArgumntBodyTemplate.Replace("<@--WHILE_SIGN_BEGIN-->", "");
            signArgumntBodyTemplate = signArgumntBodyTemplate.Replace("<@--WHILE_SIGN_END-->", "");

            string signDocBodyString = "";

            // Signed arguments are rendered exactly like the unsigned ones, using their own SIGN_
            // placeholders.
            foreach (var item in signArguments)
            {
                string tempContent = signArgumntBodyTemplate;

                tempContent = tempContent.Replace("<@--SIGN_ARGUMENT_NAME-->", item.ARGUMENT_NAME);
                tempContent = tempContent.Replace("<@--SIGN_ARGUMENT_DATATYPE-->", item.ARGUMENT_DATATYPE);
                tempContent = tempContent.Replace("<@--SIGN_ARGUMENT_VALUE-->", item.ARGUMENT_VALUE);
                tempContent = tempContent.Replace("<@--SIGN_ARGUMENT_DESC-->", item.ARGUMENT_DESC);

                signDocBodyString += tempContent;
            }

            ///method
            template = template.Replace("<@--METHOD_DESC-->", method.METHOD_DESC);
            // Both blocks were cut from the template before this point, so a method placeholder
            // inside a block would change that block's text and stop the later block Replace from
            // matching. The blocks must hold only argument placeholders.
            template = template.Replace("<@--METHOD_NAME-->", method.METHOD_NAME);
            template = template.Replace("<@--METHOD_TEXT-->", method.METHOD_TEXT);

            ///unsign
            template = template.Replace(unSignArgumentSubTemplate, unSignDocBodyString);

            ///sign
            template = template.Replace(signArgumentSubTemplate, signDocBodyString);

            // API_SECRET receives the name of the request parameter whose secret signs this
            // method: oauth_consumer_key for the request-token method and oauth_token otherwise.
            // It is not a secret value.
            template = template.Replace("<@--API_SECRET-->", APIHelper.GetSignSecretKey(method.METHOD_NAME));

            template = template.Replace("<@--METHOD_RETURN-->", method.METHOD_RETURN);

            DocumentInfo doc = new DocumentInfo();

            // The generated document uses the method name as its code and the method text as its
            // subject.
            doc.DOC_CD = method.METHOD_NAME;

            doc.DOC_SUBJECT = method.METHOD_TEXT;

            doc.DOC_BODY = template;

            return doc;
        }

        /// <summary>
        /// 添加文档
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [ManagerAuthFilter]
        public ActionResult Add()
        {            
            return View();
        }

        /// <summary>
        /// Takes the form post for Add while the GET of the same name shows the form.
        /// ValidateInput(false) turns off ASP.NET request validation, so doc_body may contain HTML
        /// markup.
        /// </summary>
        [HttpPost]
        [ManagerAuthFilter]
        [ValidateInput(false)]
        [ActionName("Add")]
        public ActionResult AjaxAdd()
        {
            ResultInfo result = new ResultInfo();

            ErrorType error = null;

            bool flag = false;

            DocumentInfo document = new DocumentInfo();

            document.DOC_CD = StringHelper.GetPost("doc_cd").Trim();

            document.DOC_SUBJECT = StringHelper.GetPost("doc_subject").Trim();

            document.DOC_AUTHOR = StringHelper.GetPost("doc_author").Trim();

            // The timestamp is set on the server at request time and is not taken from the form.
            document.DOC_DATETIME = DateTime.Now;

            // Tags are never checked and may be empty.
            document.DOC_TAGS = StringHelper.GetPost("doc_tags").Trim();

            document.DOC_BODY = StringHelper.GetPost("doc_body").Trim();

            //各种校验
            if (string.IsNullOrEmpty(document.DOC_CD))
            {
                flag = false;

                error = Error.NewError("", "Doc code can't empty.");
            }
            else if (string.IsNullOrEmpty(document.DOC_SUBJECT))
            {
                flag = false;

                error = Error.NewError("", "Doc subject can't empty.");
            }
            else if (string.IsNullOrEmpty(document.DOC_AUTHOR))
            {
                flag = false;

                error = Error.NewError("", "Doc author can't empty.");
            }            
            else if (string.IsNullOrEmpty(document.DOC_BODY))
            {
                flag = false;

                error = Error.NewError("", "Doc body can't empty.");
            }
            else
            {
                // On success any error the manager set is discarded; on failure its error code and
                // message are passed through to the reply.
                flag = DocumentManager.Add(document, out error);

                if (flag)
                {
                    error = null;
                }
            }

            if (flag)
            {
                result.FLAG = true;
                result.CODE = "";
                result.DESC = "Success";
                result.DATA = null;
            }
            else
            {
                result.FLAG = false;
                // A failure that left error null still returns FLAG false, with empty CODE and
                // DESC.
                result.CODE = error == null ? "" : error.ERROR_CODE;
                result.DESC = error == null ? "" : error.ERROR_MESSAGE;
                result.DATA = null;
            }


            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// 修改文档
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Modify(string id)
        {
            // Loads the stored document by code for the edit view; this GET carries only the
            // class-level filters.
            string cd = id;

            DocumentInfo item = new DocumentInfo();

            item = DocumentManager.Get(cd);

            return View(item);
        }

        /// <summary>
        /// Reads and checks the fields exactly as the Add post does, but saves through
        /// DocumentManager.Modify. DOC_DATETIME is reset to the current time on every edit.
        /// </summary>
        [HttpPost]
        [ManagerAuthFilter]
        [ValidateInput(false)]
        [ActionName("Modify")]
        public ActionResult AjaxModify()
        {
            ResultInfo result = new ResultInfo();

            ErrorType error = null;

            bool flag = false;

            DocumentInfo document = new DocumentInfo();

            document.DOC_CD = StringHelper.GetPost("doc_cd").Trim();

            document.DOC_SUBJECT = StringHelper.GetPost("doc_subject").Trim();

            document.DOC_AUTHOR = StringHelper.GetPost("doc_author").Trim();

            document.DOC_DATETIME = DateTime.Now;

            document.DOC_TAGS = StringHelper.GetPost("doc_tags").Trim();

            document.DOC_BODY = StringHelper.GetPost("doc_body").Trim();

            //各种校验
            if (string.IsNullOrEmpty(document.DOC_CD))
            {
                flag = false;

                error = Error.NewError("", "Doc code can't empty.");
            }
            else if (string.IsNullOrEmpty(document.DOC_SUBJECT))
            {
                flag = false;

                error = Error.NewError("", "Doc subject can't empty.");
            }
            else if (string.IsNullOrEmpty(document.DOC_AUTHOR))
            {
                flag = false;

                error = Error.NewError("", "Doc author can't empty.");
            }
            else if (string.IsNullOrEmpty(document.DOC_BODY))
            {
                flag = false;

                error = Error.NewError("", "Doc body can't empty.");
            }
            else
            {
                flag = DocumentManager.Modify(document, out error);

                if (flag)
                {
                    error = null;
                }
            }

            if (flag)
            {
                result.FLAG = true;
                result.CODE = "";
                result.DESC = "Success";
                result.DATA = null;
            }
            else
            {
                result.FLAG = false;
                result.CODE = error == null ? "" : error.ERROR_CODE;
                result.DESC = error == null ? "" : error.ERROR_MESSAGE;
                result.DATA = null;
            }


            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// 文档列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [ManagerAuthFilter]
        public ActionResult List()
        {

            // As with Get, this empty list is discarded and the view receives the result of
            // DocumentManager.List.
            IList<DocumentInfo> list = new List<DocumentInfo>();

            list = DocumentManager.List();

            return View(list);
        }

        /// <summary>
        /// 删除文档
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [ManagerAuthFilter]
        [ActionName("Delete")]
        public ActionResult AjaxDelete()
        {
            ResultInfo result = new ResultInfo();

            ErrorType error = null;

            bool flag = false;

            // Only doc_cd is read. The deletion and any handling of an unknown code happen in
            // DocumentManager.Delete, whose error is relayed the same way as in the Add post.
            string cd = StringHelper.GetPost("doc_cd").Trim();

            //各种校验
            if (string.IsNullOrEmpty(cd))
            {
                flag = false;

                error = Error.NewError("", "Doc code can't empty.");
            }            
            else
            {
                flag = DocumentManager.Delete(cd, out error);

                if (flag)
                {
                    error = null;
                }
            }

            if (flag)
            {
                result.FLAG = true;
                result.CODE = "";
                result.DESC = "Success";
                result.DATA = null;
            }
            else
            {
                result.FLAG = false;
                result.CODE = error == null ? "" : error.ERROR_CODE;
                result.DESC = error == null ? "" : error.ERROR_MESSAGE;
                result.DATA = null;
            }


            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// 预览
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [ManagerAuthFilter]
        public ActionResult Pop_DocView(string id)
        {
            // Performs the same lookup as Index, behind ManagerAuthFilter.
            string cd = id;

            DocumentInfo item = new DocumentInfo();

            item = DocumentManager.Get(cd);
       
            return View(item);
        }

    }
}
