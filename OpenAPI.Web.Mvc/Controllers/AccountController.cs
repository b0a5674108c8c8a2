/*
 * Handles logon, logoff and the logon check-code image, keeping the signed-in user in session.
 * DoLogOn reports every failure by throwing and leaves the message to the ExceptionFilter on the
 * class. On success it stores the user type, id, password, name and an online flag, which the API
 * test pages later read back.
 */
using System;
using System.Web.Mvc;
using OpenAPI.Model.OAuth;
using OpenAPI.Model.Comm;
using OpenAPI.BLL.OAuth;
using System.Configuration;

namespace OpenAPI.Web.Mvc.Controllers
{
    [Filter.ExceptionFilter]
    public class AccountController : Controller
    {
        [HttpGet]
        public ActionResult LogOn()
        {
            return View();
        }

        [HttpPost]
        [ActionName("LogOn")]
        public ActionResult DoLogOn()
        {
            String USER_ID = "";
            String PASSWORD = "";

            String txtUSER_ID = Utility.StringHelper.GetPost("txtUSER_ID");
            String txtPASSWORD = Utility.StringHelper.GetPost("txtPASSWORD");
            // Only the typed code is lowercased; the session value is compared as stored, apart
            // from trimming.
            String txtAUTH_CODE = Utility.StringHelper.GetPost("txtAUTH_CODE").ToLower();

            if (String.IsNullOrEmpty(txtUSER_ID) || String.IsNullOrEmpty(txtPASSWORD))
            {
                throw new Exception("User Name、Password不能空");
            }
            if (String.IsNullOrEmpty(txtAUTH_CODE))
            {
                throw new Exception("Validate Code不能空");
            }
            // A code serves one attempt: it is dropped before it is compared.
            String validateCode = Convert.ToString(Session["ValidateCode"]);
            Session.Remove("ValidateCode");
            if (validateCode.Trim() != txtAUTH_CODE.Trim())
            {
                throw new Exception("Validate Code输入不正确");
            }

            // Any posted value other than the exact string "false", including a missing field,
            // counts as a manager logon.
            Boolean is_manager = Request.Form["chkMANAGER"] == "false" ? false : true;
            if (!is_manager)
            {
                ErrorType error = null;
                USER_ID = txtUSER_ID;
                // For a consumer, the typed id is its own expected id, so only the password,
                // compared against the stored consumer secret, can fail the check below.
                PASSWORD = ConsumerManager.GetOAuthConsumerSecret(USER_ID, out error);
            }
            else
            {
                // Manager credentials come from app settings and must both equal the typed values.
                USER_ID = ConfigurationManager.AppSettings["MANAGE_USERID"].ToString();
                PASSWORD = ConfigurationManager.AppSettings["MANAGE_PASSWORD"].ToString();

            }

            if (txtUSER_ID != USER_ID || txtPASSWORD != PASSWORD)
            {
                throw new Exception("User Name、Password不正确");
            }
            else if (txtUSER_ID == USER_ID && txtPASSWORD == PASSWORD)
            {
                if (!is_manager)
                {
                    ConsumerInfo model = ConsumerManager.GetConsumer(USER_ID, PASSWORD);
                    Session["USER_TYPE"] = "Consumer";
                    Session["USER_ID"] = USER_ID;
                    Session["PASSWORD"] = PASSWORD;
                    Session["USER_NAME"] = model.CONSUMER_NAME;
                    Session["ONLINE"] = true;

                }
                else
                {
                    Session["USER_TYPE"] = "Manager";
                    Session["USER_ID"] = USER_ID;
                    Session["PASSWORD"] = PASSWORD;
                    Session["USER_NAME"] = "Manager";
                    Session["ONLINE"] = true;
                }


                // ReturnUrl is read from the query string and used only when it is local;
                // otherwise the user is sent to the site root.
                String returl = Utility.StringHelper.GetQuery("ReturnUrl");
                if (String.IsNullOrEmpty(returl) || !Url.IsLocalUrl(returl))
                {
                    returl = "/";
                }
                Response.Redirect(returl);
            }

            return View();
        }

        public ActionResult LogOff()
        {
            // Clear drops the stored values at once; Abandon then ends the session itself.
            HttpContext.Session.Clear();
            HttpContext.Session.Abandon();

            return RedirectToAction("Index", "Home");
        }

        public ImageResult ValidateCode()
        {
            // DoLogOn checks the typed code against Session["ValidateCode"], so that value must
            // hold the code this image shows.
            return new ImageResult();
        }
    }
}
