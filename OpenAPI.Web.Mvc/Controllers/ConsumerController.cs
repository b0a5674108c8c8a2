/*
 * Backs the management pages for OAuth consumers and their consumer levels. GET actions load data
 * from ConsumerManager into ViewData or a view model and render a view. POST actions read form
 * fields through StringHelper.GetPost, check required fields in a fixed order, call
 * ConsumerManager only when every check passes, and return a ResultInfo as JSON. Nothing is kept
 * between requests: each action builds its own objects, and the class-level filters wrap every
 * action.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.SessionState;

using OpenAPI.BLL.OAuth;
using OpenAPI.Model.Comm;
using OpenAPI.Model.OAuth;
using OpenAPI.Web.Mvc.Helper;
using Utility;
using OpenAPI.Web.Mvc.Filter;

namespace OpenAPI.Web.Mvc.Controllers
{
    /// <summary>
    /// Both filters are declared on the class, so they run for every action below, including the
    /// exception thrown by ConsumerModify.
    /// </summary>
    [ExceptionFilter]
    [ManagerAuthFilter]
    public class ConsumerController : Controller
    {
        [HttpGet]
        public ActionResult Index()
        {
            return View();
        }

        [HttpGet]
        public ActionResult ConsumerRegister()
        {
            // The blank entry inserted at index 0 gives the dropdown an empty first choice, and
            // the selected value "" picks that entry at first; submitting it sends an empty
            // consumer_level, which the POST handler rejects.
            IList<ConsumerLevelInfo> levelAll = ConsumerManager.GetConsumerLevels();
            ConsumerLevelInfo level = new ConsumerLevelInfo();
            level.CONSUMER_LEVEL = "";
            level.CONSUMER_LEVEL_NAME = "";
            level.CONSUMER_LEVEL_DESC = "";
            levelAll.Insert(0, level);
            // Each option's value is CONSUMER_LEVEL and its shown text is CONSUMER_LEVEL_NAME.
            ViewData["Levels"] = new SelectList(levelAll, "CONSUMER_LEVEL", "CONSUMER_LEVEL_NAME", "");

            return View();
        }

        [HttpGet]
        public ActionResult ConsumerList()
        {
            // The list reaches the view through ViewData rather than as the view model.
            IList<ConsumerInfo> consumerList = ConsumerManager.GetConsumers();
            ViewData["Consumers"] = consumerList;

            return View();
        }

        [HttpGet]
        public ActionResult ConsumerModify(string id)
        {
            // The route id is the consumer key; the secret is looked up from it first because
            // GetConsumer needs both key and secret.
            string key = id;
            ErrorType error;
            string secret = ConsumerManager.GetOAuthConsumerSecret(key, out error);
            ConsumerInfo consumer = ConsumerManager.GetConsumer(key, secret);
            // A missing consumer becomes an exception whose message comes from the error reported
            // by the secret lookup, since GetConsumer reports no error of its own.
            if (consumer == null)
            {
                throw new Exception(error.ERROR_MESSAGE);
            }

            // Builds the same list with a blank first entry as the register page, so an empty
            // choice is available here too.
            IList<ConsumerLevelInfo> levelAll = ConsumerManager.GetConsumerLevels();
            ConsumerLevelInfo level = new ConsumerLevelInfo();
            level.CONSUMER_LEVEL = "";
            level.CONSUMER_LEVEL_NAME = "";
            level.CONSUMER_LEVEL_DESC = "";
            levelAll.Insert(0, level);
            // The consumer's current tier is preselected.
            ViewData["Levels"] = new SelectList(levelAll, "CONSUMER_LEVEL", "CONSUMER_LEVEL_NAME", consumer.CONSUMER_LEVEL);

            // The loaded consumer is the view model, so the form fields start from its stored
            // values.
            return View(consumer);
        }

        /// <summary>
        /// ActionName gives this method the same action name as the GET ConsumerRegister, and the
        /// HttpGet and HttpPost attributes decide which one runs for a request.
        /// </summary>
        [ActionName("ConsumerRegister")]
        [HttpPost]
        public ActionResult AjaxConsumerRegister()
        {
            ResultInfo rInfo = new ResultInfo();

            bool flag = false;
            ErrorType error = Error.NewError("", "Register Consumer Failure");
            ConsumerInfo consumer = new ConsumerInfo();
            // Key and secret are generated on the server, never taken from the form; both are
            // still checked for emptiness before anything is saved.
            consumer.OAUTH_CONSUMER_KEY = APIHelper.CreateOAuthToken();
            consumer.OAUTH_CONSUMER_SECRET = APIHelper.CreateOAuthTokenSecret();
            consumer.CONSUMER_REQUEST_URL = StringHelper.GetPost("consumer_request");
            consumer.CONSUMER_CALLBACK_URL = StringHelper.GetPost("consumer_callback");
            // Every newly registered consumer is stored with status 1.
            consumer.CONSUMER_STATUS = 1;
            consumer.CONSUMER_NAME = StringHelper.GetPost("consumer_name");
            consumer.CONSUMER_LEVEL = StringHelper.GetPost("consumer_level");
            // Email is read but never checked, so a consumer can be registered without one.
            consumer.CONSUMER_EMAIL = StringHelper.GetPost("consumer_email");

            // Checks run in a fixed order and only the first failure is reported: with both name
            // and request URL empty, the reply says only "Consumer Name Can't Empty".
            if (string.IsNullOrEmpty(consumer.OAUTH_CONSUMER_KEY))
            {
                rInfo.FLAG = false;
                rInfo.CODE = "";
                rInfo.DESC = "Create Consumer Key Failure";
                rInfo.DATA = null;
            }
            else if (string.IsNullOrEmpty(consumer.OAUTH_CONSUMER_SECRET))
            {
                rInfo.FLAG = false;
                rInfo.CODE = "";
                rInfo.DESC = "Create Consumer Secret Failure";
                rInfo.DATA = null;
            }
            else if (string.IsNullOrEmpty(consumer.CONSUMER_NAME))
            {
                rInfo.FLAG = false;
                rInfo.CODE = "";
                rInfo.DESC = "Consumer Name Can't Empty";
                rInfo.DATA = null;
            }
            else if (string.IsNullOrEmpty(consumer.CONSUMER_REQUEST_URL))
            {
                rInfo.FLAG = false;
                rInfo.CODE = "";
                rInfo.DESC = "Request URL Can't Empty";
                rInfo.DATA = null;
            }
            else if (string.IsNullOrEmpty(consumer.CONSUMER_CALLBACK_URL))
            {
                rInfo.FLAG = false;
                rInfo.CODE = "";
                rInfo.DESC = "Callback URL Can't Empty";
                rInfo.DATA = null;
            }
            else if (string.IsNullOrEmpty(consumer.CONSUMER_LEVEL))
            {
                rInfo.FLAG = false;
                rInfo.CODE = "";
                rInfo.DESC = "Consumer Level Can't Empty";
                rInfo.DATA = null;
            }
            else
            {

                // Reached only when every required field is non-empty; on failure the reply
                // carries the code and message from the error the manager sets.
                flag = ConsumerManager.ConsumerRegister(consumer, out error);
                if (flag)
                {
                    rInfo.FLAG = true;
                    rInfo.CODE = "";
                    rInfo.DESC = "Success";
                    rInfo.DATA = null;
                }
                else
                {
                    rInfo.FLAG = false;
                    rInfo.CODE = error.ERROR_CODE;
                    rInfo.DESC = error.ERROR_MESSAGE;
                    rInfo.DATA = null;
                }
            }

            // The JSON reply has FLAG for success, and DESC holds either "Success" or the reason
            // for failure.
            return Json(rInfo, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Shares the ConsumerModify action name with the GET edit page, so the edit form can post
        /// back to the same URL.
        /// </summary>
        [ActionName("ConsumerModify")]
        [HttpPost]
        public ActionResult AjaxConsumerModify()
        {
            ResultInfo rInfo = new ResultInfo();

            bool flag = false;
            ErrorType error = Error.NewError("", "Modify Failure");
            ConsumerInfo consumer = new ConsumerInfo();
            // Key and secret come from the form here and identify the existing consumer, unlike
            // registration, which generates them.
            consumer.OAUTH_CONSUMER_KEY = StringHelper.GetPost("oauth_consumer_key");
            consumer.OAUTH_CONSUMER_SECRET = StringHelper.GetPost("oauth_consumer_secret");
            consumer.CONSUMER_REQUEST_URL = StringHelper.GetPost("consumer_request");
            consumer.CONSUMER_CALLBACK_URL = StringHelper.GetPost("consumer_callback");
            consumer.CONSUMER_NAME = StringHelper.GetPost("consumer_name");
            consumer.CONSUMER_LEVEL = StringHelper.GetPost("consumer_level");
            // CONSUMER_STATUS is not set on this object, so the modify call gets ConsumerInfo's
            // default for it; email again is not validated.
            consumer.CONSUMER_EMAIL = StringHelper.GetPost("consumer_email");

            // The same first-failure order as registration, except that key and secret must be
            // supplied rather than generated.
            if (string.IsNullOrEmpty(consumer.OAUTH_CONSUMER_KEY))
            {
                rInfo.FLAG = false;
                rInfo.CODE = "";
                rInfo.DESC = "Consumer Key Can't Empty";
                rInfo.DATA = null;
            }
            else if (string.IsNullOrEmpty(consumer.OAUTH_CONSUMER_SECRET))
            {
                rInfo.FLAG = false;
                rInfo.CODE = "";
                rInfo.DESC = "Consumer Secret Can't Empty";
                rInfo.DATA = null;
            }
            else if (string.IsNullOrEmpty(consumer.CONSUMER_NAME))
            {
                rInfo.FLAG = false;
                rInfo.CODE = "";
                rInfo.DESC = "Consumer Name Can't Empty";
                rInfo.DATA = null;
            }
            else if (string.IsNullOrEmpty(consumer.CONSUMER_REQUEST_URL))
            {
                rInfo.FLAG = false;
                rInfo.CODE = "";
                rInfo.DESC = "Request URL Can't Empty";
                rInfo.DATA = null;
            }
            else if (string.IsNullOrEmpty(consumer.CONSUMER_CALLBACK_URL))
            {
                rInfo.FLAG = false;
                rInfo.CODE = "";
                rInfo.DESC = "Callback URL Can't Empty";
                rInfo.DATA = null;
            }
            else if (string.IsNullOrEmpty(consumer.CONSUMER_LEVEL))
            {
                rInfo.FLAG = false;
                rInfo.CODE = "";
                rInfo.DESC = "Consumer Level Can't Empty";
                rInfo.DATA = null;
            }
            else
            {
                // Both the success and failure branches report their result only through the
                // returned JSON.
                flag = ConsumerManager.ConsumerModify(consumer, out error);
                if (flag)
                {
                    // CODE is not assigned on success here, so it keeps whatever value a new
                    // ResultInfo has.
                    rInfo.FLAG = true;
                    rInfo.DESC = "Success";
                    rInfo.DATA = null;
                }
                else
                {
                    rInfo.FLAG = false;
                    rInfo.CODE = error.ERROR_CODE;
                    rInfo.DESC = error.ERROR_MESSAGE;
                    rInfo.DATA = null;
                }
            }

            return Json(rInfo, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// The method name differs from the action name, so clients post to DeleteConsumer.
        /// </summary>
        [ActionName("DeleteConsumer")]
        [HttpPost]
        public ActionResult AjaxDeleteConsumer()
        {
            ResultInfo rInfo = new ResultInfo();

            bool flag = false;
            ErrorType error = Error.NewError("", "Delete Failure");

            // A delete needs both key and secret; a missing key is reported before a missing
            // secret.
            string consumerKey = StringHelper.GetPost("oauth_consumer_key");
            string consumerSecret = StringHelper.GetPost("oauth_consumer_secret");
            if (string.IsNullOrEmpty(consumerKey))
            {
                rInfo.FLAG = false;
                rInfo.CODE = "";
                rInfo.DESC = "Consumer Key Can't Empty";
                rInfo.DATA = null;
            }
            else if (string.IsNullOrEmpty(consumerSecret))
            {
                rInfo.FLAG = false;
                rInfo.CODE = "";
                rInfo.DESC = "Consumer Secret Can't Empty";
                rInfo.DATA = null;
            }
            else
            {
                // The manager decides whether the pair matches a stored consumer and reports
                // failure through the error.
                flag = ConsumerManager.DeleteConsumer(consumerKey, consumerSecret, out error);
                if (flag)
                {
                    rInfo.FLAG = true;
                    rInfo.DESC = "Success";
                    rInfo.DATA = null;
                }
                else
                {
                    rInfo.FLAG = false;
                    rInfo.CODE = error.ERROR_CODE;
                    rInfo.DESC = error.ERROR_MESSAGE;
                    rInfo.DATA = null;
                }
            }

            return Json(rInfo, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public ActionResult ConsumerLevelList()
        {
            // Unlike the dropdowns, this list gets no blank first entry, so the view shows only
            // stored levels.
            IList<ConsumerLevelInfo> levelAll = ConsumerManager.GetConsumerLevels();
            ViewData["ConsumerLevels"] = levelAll;

            return View();
        }

        [HttpGet]
        public ActionResult ConsumerLevelAdd()
        {
            // Renders an empty form; the entered values are posted to AjaxConsumerLevelAdd.
            return View();
        }

        [HttpGet]
        public ActionResult ConsumerLevelModify(string id)
        {
            // The route id is the level code itself, passed straight to the lookup.
            string level = id;
            ConsumerLevelInfo model = ConsumerManager.GetConsumerLevel(level);
            return View(model);
        }

        /// <summary>
        /// No ActionName is given, so the form must post to the method name AjaxConsumerLevelAdd.
        /// </summary>
        [HttpPost]
        public ActionResult AjaxConsumerLevelAdd()
        {
            ResultInfo rInfo = new ResultInfo();

            bool flag = false;
            ErrorType error = Error.NewError("", "Add Consumer Level Failure");
            ConsumerLevelInfo model = new ConsumerLevelInfo();
            // Level code and name are trimmed before the checks, so a value of only spaces, such
            // as "   ", becomes "" and is rejected; the description is neither trimmed nor
            // required.
            model.CONSUMER_LEVEL = StringHelper.GetPost("consumer_level").Trim();
            model.CONSUMER_LEVEL_NAME = StringHelper.GetPost("consumer_level_name").Trim();
            model.CONSUMER_LEVEL_DESC = StringHelper.GetPost("consumer_level_desc");

            if (string.IsNullOrEmpty(model.CONSUMER_LEVEL))
            {
                rInfo.FLAG = false;
                rInfo.CODE = "";
                rInfo.DESC = "Consumer Level Can't Empty";
                rInfo.DATA = null;
            }
            else if (string.IsNullOrEmpty(model.CONSUMER_LEVEL_NAME))
            {
                rInfo.FLAG = false;
                rInfo.CODE = "";
                rInfo.DESC = "Consumer Level Name Can't Empty";
                rInfo.DATA = null;
            }
            else
            {

                // Only a level with a non-empty code and name reaches the insert, and any refusal
                // is passed back through the error.
                flag = ConsumerManager.InsertConsumerLevel(model, out error);
                if (flag)
                {
                    rInfo.FLAG = true;
                    rInfo.CODE = "";
                    rInfo.DESC = "Add Consumer Level Success";
                    rInfo.DATA = null;
                }
                else
                {
                    rInfo.FLAG = false;
                    rInfo.CODE = error.ERROR_CODE;
                    rInfo.DESC = error.ERROR_MESSAGE;
                    rInfo.DATA = null;
                }
            }

            return Json(rInfo, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult AjaxConsumerLevelModify()
        {
            ResultInfo rInfo = new ResultInfo();

            bool flag = false;
            // The default message here matches the one used in the add action.
            ErrorType error = Error.NewError("", "Modify Consumer Level Failure");
            ConsumerLevelInfo model = new ConsumerLevelInfo();
            // The trimmed level code picks which stored level is updated; name and description are
            // replaced by the posted values.
            model.CONSUMER_LEVEL = StringHelper.GetPost("consumer_level").Trim();
            model.CONSUMER_LEVEL_NAME = StringHelper.GetPost("consumer_level_name").Trim();
            model.CONSUMER_LEVEL_DESC = StringHelper.GetPost("consumer_level_desc");

            if (string.IsNullOrEmpty(model.CONSUMER_LEVEL))
            {
                rInfo.FLAG = false;
                rInfo.CODE = "";
                rInfo.DESC = "Consumer Level Can't Empty";
                rInfo.DATA = null;
            }
            else if (string.IsNullOrEmpty(model.CONSUMER_LEVEL_NAME))
            {
                rInfo.FLAG = false;
                rInfo.CODE = "";
                rInfo.DESC = "Consumer Level Name Can't Empty";
                rInfo.DATA = null;
            }
            else
            {

                // A failed update puts the manager's error code and message into the JSON reply.
                flag = ConsumerManager.UpdateConsumerLevel(model, out error);
                if (flag)
                {
                    rInfo.FLAG = true;
                    rInfo.CODE = "";
                    rInfo.DESC = "Modify Consumer Level Success";
                    rInfo.DATA = null;
                }
                else
                {
                    rInfo.FLAG = false;
                    rInfo.CODE = error.ERROR_CODE;
                    rInfo.DESC = error.ERROR_MESSAGE;
                    rInfo.DATA = null;
                }
            }

            return Json(rInfo, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult AjaxDeleteConsumerLevel()
        {
            ResultInfo rInfo = new ResultInfo();

            bool flag = false;
            ErrorType error = Error.NewError("", "Delete Consumer Level Failure");

            // The code is trimmed first, so a level code of only spaces is rejected as empty
            // before the delete call.
            var level = StringHelper.GetPost("consumer_level").Trim();
            if (string.IsNullOrEmpty(level))
            {
                rInfo.FLAG = false;
                rInfo.CODE = "";
                rInfo.DESC = "Consumer Level Can't Empty";
                rInfo.DATA = null;
            }
            else
            {
                // Whether a level that consumers still use can be deleted is left to
                // ConsumerManager, which reports any refusal through the error.
                flag = ConsumerManager.DeleteConsumerLevel(level, out error);
                if (flag)
                {
                    rInfo.FLAG = true;
                    rInfo.CODE = "";
                    rInfo.DESC = "Delete Consumer Level Success";
                    rInfo.DATA = null;
                }
                else
                {
                    rInfo.FLAG = false;
                    rInfo.CODE = error.ERROR_CODE;
                    rInfo.DESC = error.ERROR_MESSAGE;
                    rInfo.DATA = null;
                }
            }

            // All three level actions return the same ResultInfo shape, so one client-side handler
            // can read FLAG and DESC for each of them.
            return Json(rInfo, JsonRequestBehavior.AllowGet);
        }
    }
}
