/*
 * Serves an XML-returning REST endpoint through a view, plus pages where consumers build and try
 * API calls. Both Rest actions pass api_method to ExecuteRest. ExecuteRest checks the signature,
 * then the consumer's method level, then the OAuth token (skipped for the request-token and
 * authorize-token methods), and only then lets APIHelper run the method. Each failed check yields
 * an rsp element with flag="false". The Test and PostTest pages rebuild the method list on every
 * request and fill view data from posted fields and from session values set at logon.
 * AjaxSubmitRequest loads XML from the configured API address and returns it as JSON.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Text;
using System.Collections;
using System.Configuration;
using System.Web.Mvc;
using OpenAPI.Model.Comm;
using OpenAPI.Web.Mvc.Helper;

namespace OpenAPI.Web.Mvc.Controllers
{
    public class APIController : Controller
    {
        //
        // GET: /API/

        public ActionResult Index()
        {
            return View();
        }


        [HttpGet]
        public ActionResult Rest()
        {
            String rspXML = "";

            String api_method = Utility.StringHelper.GetRequest("api_method");
            // The action does not return the XML as content; it passes the text to the view under
            // the "XML" key.
            rspXML = ExecuteRest(api_method);

            ViewData["XML"] = rspXML;

            return View();
        }

        /// <summary>
        /// Shares the "Rest" action name with the GET version, so one URL takes both verbs and runs
        /// the same steps.
        /// </summary>
        [HttpPost]
        [ActionName("Rest")]
        public ActionResult PostRest()
        {
            String rspXML = "";

            String api_method = Utility.StringHelper.GetRequest("api_method");
            rspXML = ExecuteRest(api_method);

            ViewData["XML"] = rspXML;

            return View();
        }

        /// <summary>
        /// All four failure builders emit the same shape: an XML declaration, an rsp root holding
        /// the method name, flag="false", an empty code and a desc, and an empty data element. Only
        /// desc differs between them. This one is used for any exception caught in ExecuteRest,
        /// with the exception message as desc.
        /// </summary>
        private String GetDefaultFailureXML(String method,String err_msg)
        {
            StringBuilder rspXML = new StringBuilder();

            rspXML.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?> ");
            rspXML.AppendLine("<rsp method=\"" + method + "\" flag=\"false\" code=\"\"  desc=\"" + err_msg + "\" >");
            rspXML.AppendLine("<data />");
            rspXML.AppendLine("</rsp>");

            return rspXML.ToString();
        }
        private String GetValidateFailureXML(String method,ErrorType error)
        {
            StringBuilder rspXML = new StringBuilder();

            rspXML.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?> ");
            // ValidateSignature may leave error null, in which case a generic signature message is
            // used as desc.
            rspXML.AppendLine("<rsp method=\"" + method + "\" flag=\"false\" code=\"\"  desc=\"" + (error == null ? "Invalid signature" : error.ERROR_MESSAGE) + "\" >");
            rspXML.AppendLine("<data />");
            rspXML.AppendLine("</rsp>");

            return rspXML.ToString();
        }
        private String GetChkOAuthFailureXML(String method)
        {
            StringBuilder rspXML = new StringBuilder();

            rspXML.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?> ");
            rspXML.AppendLine("<rsp method=\"" + method + "\" flag=\"false\" code=\"\"  desc=\"Invalid oauth token/secret\" >");
            rspXML.AppendLine("<data />");
            rspXML.AppendLine("</rsp>");

            return rspXML.ToString();
        }
        private String GetExecuteMethodFailureXML(String method)
        {
            StringBuilder rspXML = new StringBuilder();

            rspXML.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?> ");
            rspXML.AppendLine("<rsp method=\"" + method + "\" flag=\"false\" code=\"\"  desc=\"Can't execute this method\" >");
            rspXML.AppendLine("<data />");
            rspXML.AppendLine("</rsp>");

            return rspXML.ToString();
        }

        /// <summary>
        /// Runs its checks in a fixed order and returns at the first failure, so no later check
        /// runs once an earlier one fails. Any exception, including one thrown by a check, becomes
        /// a default failure document carrying the exception message.
        /// </summary>
        private String ExecuteRest(String method)
        {
            String rspXML = "";
            ResultInfo rspInfo = new ResultInfo();
            ErrorType error = null;

            try
            {
                String api_signature = Utility.StringHelper.GetRequest("api_signature");
                bool re = false;
                String oauth_consumer_key = "";
                String oauth_token = "";
                // ValidateSignature reports the outcome through its return value and may set error
                // to explain a failure.
                re = APIHelper.ValidateSignature(method,api_signature, out error);
                if (!re)
                {
                    rspXML = GetValidateFailureXML(method, error);
                    return rspXML;
                }
                // A consumer whose level does not include the method is refused here, before the
                // method name is matched or the token is looked at.
                re = BLL.OAuth.ConsumerManager.ContainsMethodInConsumerLevel(Utility.StringHelper.GetRequest("oauth_consumer_key"), method);
                if(!re)
                {
                    rspXML = GetExecuteMethodFailureXML(method);
                    return rspXML;
                }
                // The method is lowercased and trimmed only for this match; the original string is
                // passed on. A null method throws at ToLower and is reported by the catch block.
                // The two listed methods return here without the oauth_token check below.
                switch (method.ToLower().Trim())
                {
                    case "openapi.oauth.requesttoken":
                        rspXML = APIHelper.ExecuteAPIMethod(method);
                        return rspXML;
                    case "openapi.oauth.authorizetoken":
                        rspXML = APIHelper.ExecuteAPIMethod(method);
                        return rspXML;

                }
                
                oauth_consumer_key = Utility.StringHelper.GetRequest("oauth_consumer_key");
                oauth_token = Utility.StringHelper.GetRequest("oauth_token");

                // Every other method needs a token that ChkOAuthToken accepts for this consumer
                // key.
                re = BLL.OAuth.ConsumerManager.ChkOAuthToken(oauth_consumer_key, oauth_token);
                if (!re)
                {
                    rspXML = GetChkOAuthFailureXML(method);
                    return rspXML;
                }

                rspXML = APIHelper.ExecuteAPIMethod(method);
            }
            catch (Exception ex)
            {
                rspXML = GetDefaultFailureXML(method,ex.Message);
            }
            return rspXML.ToString();

        }


        /// <summary>
        /// Starting state of the test page. The API address comes from the API_URL app setting, no
        /// method is selected, and the argument lists are null, so the view has nothing to fill.
        /// </summary>
        [HttpGet]
        [Filter.ConsumerAuthFilter]
        public ActionResult Test()
        {
            ViewData["API_URL"] = ConfigurationManager.AppSettings["API_URL"].ToString();
            ViewData["SELECTED_METHOD"] = "";
            // SELECTED_METHOD was just set to an empty string, so no item starts selected.
            ViewData["API_METHOD"] = new SelectList(APIHelper.GetMethods("", ""), "Value", "Text", ViewData["SELECTED_METHOD"].ToString());
            ViewData["API_SECRET_ARGUMENT"] = null;
            ViewData["UnSignArgumets"] = null;
            ViewData["SignArgumets"] = null;
            ViewData["URL"] = "";
            return View();
        }



        /// <summary>
        /// Rebuilds the whole page from the post, because view data is not kept between requests.
        /// The chosen method drives the secret argument, both argument lists and the final URL.
        /// </summary>
        [HttpPost]
        [ActionName("Test")]
        [Filter.ConsumerAuthFilter]
        public ActionResult DoTest()
        {
            String API_URL = Utility.StringHelper.GetPost("txtAPI_URL");
            // The drop-down must be in the post: a missing field gives null, and ToString then
            // throws.
            String SELECTED_METHOD = Request.Form["ddlAPI_METHOD"].ToString();

            ViewData["API_URL"] = API_URL;
            ViewData["SELECTED_METHOD"] = SELECTED_METHOD;
            ViewData["API_METHOD"] = new SelectList(APIHelper.GetMethods("", ""), "Value", "Text", SELECTED_METHOD);
            ViewData["API_SECRET_ARGUMENT"] = GetAPISecretArgument(SELECTED_METHOD);
            ViewData["UnSignArgumets"] = InitUnSignArguments(SELECTED_METHOD);
            // These sign arguments come straight from APIHelper without posted values. GetUrl
            // below fetches its own lists and fills them from the form.
            ViewData["SignArgumets"] = APIHelper.GetSignArguments(SELECTED_METHOD);
            ViewData["URL"] = GetUrl(SELECTED_METHOD);

            return View();
        }

        /// <summary>
        /// Same empty starting state as Test, with an empty signature in place of a URL.
        /// </summary>
        [HttpGet]
        [Filter.ConsumerAuthFilter]
        public ActionResult PostTest()
        {
            String SELECTED_METHOD = "";

            ViewData["SELECTED_METHOD"] = SELECTED_METHOD;
            ViewData["API_METHOD"] = new SelectList(APIHelper.GetMethods("", ""), "Value", "Text", SELECTED_METHOD);
            ViewData["API_SECRET_ARGUMENT"] = null;
            ViewData["UnSignArgumets"] = null;
            ViewData["SignArgumets"] = null;
            ViewData["API_SIGNATURE"] = "";
            return View();
        }

        [Filter.ConsumerAuthFilter]
        [HttpPost]
        [ActionName("PostTest")]
        public ActionResult DoPostTest()
        {
            String SELECTED_METHOD = Request.Form["ddlAPI_METHOD"].ToString();

            ViewData["SELECTED_METHOD"] = SELECTED_METHOD;
            ViewData["API_METHOD"] = new SelectList(APIHelper.GetMethods("", ""), "Value", "Text", SELECTED_METHOD);
            ViewData["API_SECRET_ARGUMENT"] = GetAPISecretArgument(SELECTED_METHOD);
            ViewData["UnSignArgumets"] = InitUnSignArguments(SELECTED_METHOD);
            ViewData["SignArgumets"] = APIHelper.GetRequestSignArguments(SELECTED_METHOD);
            // The signature reads the list just stored in ViewData, so that entry must be set
            // first. The selected method must sign with oauth_consumer_key or oauth_token;
            // otherwise the secret argument is null and reading Value throws.
            ViewData["API_SIGNATURE"] = APIHelper.GetSignautre(SELECTED_METHOD, (ArrayList)ViewData["SignArgumets"], ((ArgumentInfo)ViewData["API_SECRET_ARGUMENT"]).Value);
            return View();
        }

        /// <summary>
        /// Returns a ResultInfo as JSON in every case. An empty URL and a URL that fails the checks
        /// each get flag false with a message, and only a URL that passes every check is fetched.
        /// </summary>
        [HttpPost]
        [Filter.ConsumerAuthFilter]
        public ActionResult AjaxSubmitRequest()
        {
            ResultInfo result = new ResultInfo();

            String xmlURL = Request.Form["request_url"].ToString();
            Uri requestUri;
            if (String.IsNullOrEmpty(xmlURL))
            {
                result.FLAG = false;
                result.CODE = ""; 
                result.DESC = "请求URL不能空";
                result.DATA = null;
            }
            else if (!Uri.TryCreate(xmlURL, UriKind.Absolute, out requestUri)
                || (requestUri.Scheme != Uri.UriSchemeHttp && requestUri.Scheme != Uri.UriSchemeHttps)
                || requestUri.GetLeftPart(UriPartial.Path) != new Uri(ConfigurationManager.AppSettings["API_URL"]).GetLeftPart(UriPartial.Path))
            {
                result.FLAG = false;
                result.CODE = "";
                result.DESC = "请求URL无效";
                result.DATA = null;
            }
            else
            {
                // Reached only when the URL is absolute, uses http or https, and has the same
                // scheme, host, port and path as the API_URL setting, so only the query string can
                // differ.
                XmlReaderSettings settings = new XmlReaderSettings();
                // DTDs are refused, so a response containing a DOCTYPE makes the reader throw
                // instead of being processed.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                XElement rootElem;
                using (XmlReader reader = XmlReader.Create(requestUri.AbsoluteUri, settings))
                {
                    rootElem = XElement.Load(reader);
                }
                // The root must carry flag and code attributes; a missing one makes Attribute
                // return null, and reading Value throws. flag must also parse as true or false.
                // DESC receives the whole root element's text, not its desc attribute.
                result.FLAG = Boolean.Parse(rootElem.Attribute("flag").Value);
                result.CODE = rootElem.Attribute("code").Value;
                result.DESC = rootElem.ToString();
                result.DATA = null;
            }
            
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Fetches fresh argument lists and fills each value from the posted field of the same
        /// name, then has APIHelper build the URL with the posted secret. Unlike
        /// InitUnSignArguments, oauth_consumer_key here comes from the form, not the session.
        /// </summary>
        private String GetUrl(String method)
        {
            String url = "";
            ArrayList UnSignArguments = APIHelper.GetUnSignArguments(method);
            ArrayList SignArguments = APIHelper.GetSignArguments(method);


            foreach (ArgumentInfo info in UnSignArguments)
                info.Value = Utility.StringHelper.GetPost(info.Name);
            foreach (ArgumentInfo info in SignArguments)
                info.Value = Utility.StringHelper.GetPost(info.Name);


            url = APIHelper.GetUrl(method, UnSignArguments, SignArguments, Utility.StringHelper.GetPost("txtAPI_SECRET"));

            return url;
        }

        /// <summary>
        /// Fills the unsigned arguments for redisplay. oauth_consumer_key always comes from the
        /// session's USER_ID; every other argument comes from the post, with an empty string in
        /// place of a null or empty value.
        /// </summary>
        private ArrayList InitUnSignArguments(String method)
        {
            ArrayList UnSignArguments = APIHelper.GetUnSignArguments(method);
            foreach (ArgumentInfo info in UnSignArguments)
            {
                if (info.Name == "oauth_consumer_key")
                {
                    info.Value = Session["USER_ID"].ToString();
                }
                else
                {
                    info.Value = String.IsNullOrEmpty(Utility.StringHelper.GetPost(info.Name)) ? "" : Utility.StringHelper.GetPost(info.Name);
                }
            }
            return UnSignArguments;
        }


        /// <summary>
        /// Picks the secret matching the method's signing key. For oauth_consumer_key it uses the
        /// consumer secret saved in the session at logon, for oauth_token the posted txtAPI_SECRET,
        /// and for any other key null.
        /// </summary>
        private ArgumentInfo GetAPISecretArgument(String method)
        { 
            ArgumentInfo info = null;
            String SignSecretKey = APIHelper.GetSignSecretKey(method);
            if (SignSecretKey == "oauth_consumer_key")
            {
                info = new ArgumentInfo("oauth_consumer_secret", Session["PASSWORD"].ToString());
            }
            else if (SignSecretKey == "oauth_token")
            {
                info = new ArgumentInfo("oauth_token_secret", String.IsNullOrEmpty(Utility.StringHelper.GetPost("txtAPI_SECRET")) ? "" : Utility.StringHelper.GetPost("txtAPI_SECRET"));
            }
            else
            {
                info = null;
            }
            return info;
        }

    }
}
