/*
 * Backs the admin pages for API methods, their signed and unsigned arguments, method categories,
 * and the methods linked to each consumer level. GET actions load records from MethodManager or
 * ConsumerManager and hand them to a view as the model or through ViewData. Each Ajax action
 * follows the same sequence. It reads posted fields through StringHelper.GetPost and checks the
 * required ones in a fixed order. It then calls one manager method that reports failure through an
 * out ErrorType, and maps the outcome to a ResultInfo returned as JSON. Every action carries
 * ManagerAuthFilter as well as the class-level AuthFilter, and any exception goes to
 * ExceptionFilter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.Mvc;

using OpenAPI.Model.Comm;
using OpenAPI.Model.OAuth;
using OpenAPI.BLL.OAuth;
using OpenAPI.BLL.API;
using OpenAPI.Model.API;
using OpenAPI.Web.Mvc.Filter;
using Utility;

namespace OpenAPI.Web.Mvc.Controllers
{
    /// <summary>
    /// Because ExceptionFilter is applied to the whole class, an exception in any action, Ajax ones
    /// included, ends as the Error view with the message in ViewData rather than as a JSON
    /// ResultInfo.
    /// </summary>
    [OpenAPI.Web.Mvc.Filter.ExceptionFilter]
    [OpenAPI.Web.Mvc.Filter.AuthFilter]
    public class MethodController : Controller
    {

        #region Method

        /// <summary>
        /// Renders the new-method form with a category drop-down built from
        /// MethodManager.GetCategories.
        /// </summary>
        [ManagerAuthFilter]
        [HttpGet]
        public ActionResult Add() 
        {
            IList<MethodCategoryInfo> methodCategoryInfos = MethodManager.GetCategories();
            // A placeholder category with empty code and name is inserted at index 0 so the
            // drop-down starts on a blank choice; submitting it unchanged posts an empty
            // category_cd, which AjaxAdd rejects with "Category code can not empty."
            MethodCategoryInfo methodCategoryInfo = new MethodCategoryInfo();
            methodCategoryInfo.CATEGORY_CD = "";
            methodCategoryInfo.CATEGORY_NAME = "";
            methodCategoryInfo.CATEGORY_DESC = "";
            methodCategoryInfo.CATEGORY_ORDER = "";
            methodCategoryInfos.Insert(0, methodCategoryInfo);
            // SelectList uses CATEGORY_CD as each option's value and CATEGORY_NAME as its text; no
            // selected value is given, so the blank first entry is shown.
            ViewData["METHOD_CATEGORY"] = new SelectList(methodCategoryInfos, "CATEGORY_CD", "CATEGORY_NAME");
            return View();
        }

        /// <summary>
        /// ValidateInput(false) turns off ASP.NET request validation for this action, so fields
        /// such as method_desc and method_return may contain markup-like text with angle brackets
        /// without the request being rejected.
        /// </summary>
        [ValidateInput(false)]
        [HttpPost]
        [ManagerAuthFilter]
        public ActionResult AjaxAdd()
        {
            ResultInfo result = new ResultInfo();
            ErrorType error = null;
            bool isok = false;

            // Required fields are trimmed before checking, while method_desc and method_return are
            // kept exactly as posted, surrounding whitespace included.
            MethodInfo method = new MethodInfo();
            method.CATEGORY_CD = StringHelper.GetPost("category_cd").Trim();
            method.METHOD_NAME = StringHelper.GetPost("method_name").Trim();
            method.METHOD_TEXT = StringHelper.GetPost("method_text").Trim();
            method.METHOD_DESC = StringHelper.GetPost("method_desc");
            method.METHOD_RETURN = StringHelper.GetPost("method_return");
            method.METHOD_ORDER = StringHelper.GetPost("method_order").Trim();
            // Only the first character of the trimmed used_yn value is stored, e.g. " Y " gives
            // 'Y' and "yes" gives 'y'; an empty value makes the [0] index throw, which
            // ExceptionFilter turns into the Error view instead of a JSON reply.
            method.USED_YN = StringHelper.GetPost("used_yn").Trim().ToCharArray()[0];

            // Checks run in this order and only the first failure is reported: with both
            // category_cd and method_name empty, the response carries only the category message.
            // Error.NewError gets an empty code, so these local failures come back with CODE "".
            if (string.IsNullOrEmpty(method.CATEGORY_CD))
            {
                isok = false;
                error = Error.NewError("", "Category code can not empty.");
            }
            else if (string.IsNullOrEmpty(method.METHOD_NAME))
            {
                isok = false;
                error = Error.NewError("", "Method name can not empty.");
            }
            else if (string.IsNullOrEmpty(method.METHOD_TEXT))
            {
                isok = false;
                error = Error.NewError("", "Method function can not empty.");
            }
            else if (string.IsNullOrEmpty(method.METHOD_ORDER))
            {
                isok = false;
                error = Error.NewError("", "Method display order can not empty.");
            }
            else
            {
                // MethodManager.Add reports its own failure through the out error; on success any
                // error it set is cleared so the response below carries no error text.
                isok = MethodManager.Add(method, out error);
                if (isok)
                {
                    error = null;
                }
            }

            // Success gives FLAG true, empty CODE and DESC "Success"; failure copies ERROR_CODE
            // and ERROR_MESSAGE, or empty strings when the manager returned false without setting
            // an error. DATA stays null. The same mapping closes every Ajax action in this class.
            if (isok)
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

            // AllowGet lets Json serialize the result whatever the verb, but the HttpPost
            // attribute still keeps GET requests out of this action.
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Loads the method named by the route id and builds the same blank-first category list as
        /// Add, passing the method's CATEGORY_CD as the selected value so the drop-down opens on
        /// its current category.
        /// </summary>
        [ManagerAuthFilter]
        [HttpGet]
        public ActionResult Mod(string id)
        {
            string METHOD_NAME = id;

            MethodInfo methodInfo = MethodManager.GetMethod(METHOD_NAME);

            IList<MethodCategoryInfo> methodCategoryInfos = MethodManager.GetCategories();
            MethodCategoryInfo methodCategoryInfo = new MethodCategoryInfo();
            methodCategoryInfo.CATEGORY_CD = "";
            methodCategoryInfo.CATEGORY_NAME = "";
            methodCategoryInfo.CATEGORY_DESC = "";
            methodCategoryInfo.CATEGORY_ORDER = "";
            methodCategoryInfos.Insert(0, methodCategoryInfo);
            ViewData["METHOD_CATEGORY"] = new SelectList(methodCategoryInfos, "CATEGORY_CD", "CATEGORY_NAME", methodInfo.CATEGORY_CD);

            return View(methodInfo);
        }

        /// <summary>
        /// Same field reading, required-field order and result mapping as AjaxAdd, with the record
        /// handed to MethodManager.Mod instead; request validation is switched off here for the
        /// same reason.
        /// </summary>
        [ValidateInput(false)]
        [HttpPost]
        [ManagerAuthFilter]
        public ActionResult AjaxMod()
        {
            ResultInfo result = new ResultInfo();
            ErrorType error = null;
            bool isok = false;

            MethodInfo method = new MethodInfo();
            method.CATEGORY_CD = StringHelper.GetPost("category_cd").Trim();
            method.METHOD_NAME = StringHelper.GetPost("method_name").Trim();
            method.METHOD_TEXT = StringHelper.GetPost("method_text").Trim();
            method.METHOD_DESC = StringHelper.GetPost("method_desc");
            method.METHOD_RETURN = StringHelper.GetPost("method_return");
            method.METHOD_ORDER = StringHelper.GetPost("method_order").Trim();
            // As in AjaxAdd, an empty used_yn throws at the index instead of producing a
            // validation message.
            method.USED_YN = StringHelper.GetPost("used_yn").Trim().ToCharArray()[0];

            if (string.IsNullOrEmpty(method.CATEGORY_CD))
            {
                isok = false;
                error = Error.NewError("", "Category code can not empty.");
            }
            else if (string.IsNullOrEmpty(method.METHOD_NAME))
            {
                isok = false;
                error = Error.NewError("", "Method name can not empty.");
            }
            else if (string.IsNullOrEmpty(method.METHOD_TEXT))
            {
                isok = false;
                error = Error.NewError("", "Method function can not empty.");
            }
            else if (string.IsNullOrEmpty(method.METHOD_ORDER))
            {
                isok = false;
                error = Error.NewError("", "Method display order can not empty.");
            }
            else
            {
                isok = MethodManager.Mod(method, out error);
                if (isok)
                {
                    error = null;
                }
            }

            if (isok)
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
        /// Passes an empty string to GetMethods and renders whatever list it returns;
        /// Pop_MethodInLevel makes the same call.
        /// </summary>
        [ManagerAuthFilter]
        [HttpGet]
        public ActionResult List()
        {
            IList<MethodInfo> methodInfos = MethodManager.GetMethods("");
            return View(methodInfos);
        }

        [ManagerAuthFilter]
        [HttpPost]
        public ActionResult AjaxDel()
        {
            ResultInfo result = new ResultInfo();
            ErrorType error = null;
            bool isok = false;

            // Unlike the add and modify actions, method_name is not trimmed here, so surrounding
            // spaces reach MethodManager.Delete unchanged; only an empty value is rejected
            // locally.
            string METHOD_NAME = StringHelper.GetPost("method_name");
            if (string.IsNullOrEmpty(METHOD_NAME))
            {
                isok = false;
                error = Error.NewError("", "Method name can not empty.");
            }
            else
            {
                isok = MethodManager.Delete(METHOD_NAME, out error);
                if (isok)
                {
                    error = null;
                }
            }

            if (isok)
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

        #endregion

        #region Sign Argument

        /// <summary>
        /// Uses the method from the route id as the model and puts its sign arguments in
        /// ViewData["SignArguments"] for the view.
        /// </summary>
        [HttpGet]
        [ManagerAuthFilter]
        public ActionResult SignArguments(string id)
        {
            string METHOD_NAME = id;

            MethodInfo methodInfo = MethodManager.GetMethod(METHOD_NAME);

            ViewData["SignArguments"] = MethodManager.GetSignArguments(METHOD_NAME);

            return View(methodInfo);
        }

        [ManagerAuthFilter]
        [HttpPost]
        public ActionResult AjaxAddSignArgument()
        {
            ResultInfo result = new ResultInfo();
            ErrorType error = null;
            bool isok = false;

            MethodSignArgumentInfo arg = new MethodSignArgumentInfo();
            arg.METHOD_NAME = StringHelper.GetPost("method_name").Trim();
            // Argument names are trimmed and lower-cased, so "UserId" and " userid" are both
            // stored as "userid"; AjaxDeleteSignArgument normalises the same way, so a delete
            // matches the form stored here.
            arg.ARGUMENT_NAME = StringHelper.GetPost("argument_name").Trim().ToLower();
            // ARGUMENT_VALUE is not among the required checks below, so an empty value is passed
            // on to AddSignArgument; ARGUMENT_DESC is neither trimmed nor checked.
            arg.ARGUMENT_VALUE = StringHelper.GetPost("argument_value").Trim();
            arg.ARGUMENT_DATATYPE = StringHelper.GetPost("argument_datatype").Trim();
            arg.ARGUMENT_DESC = StringHelper.GetPost("argument_desc");

            // Method name, argument name and datatype are checked in that order, and only the
            // first empty one is reported.
            if (string.IsNullOrEmpty(arg.METHOD_NAME))
            {
                isok = false;
                error = Error.NewError("", "Method name can not empty.");
            }
            else if (string.IsNullOrEmpty(arg.ARGUMENT_NAME))
            {
                isok = false;
                error = Error.NewError("", "Argument name can not empty.");
            }
            else if (string.IsNullOrEmpty(arg.ARGUMENT_DATATYPE))
            {
                isok = false;
                error = Error.NewError("", "Argument datatype can not empty.");
            }
            else
            {
                isok = MethodManager.AddSignArgument(arg, out error);
                if (isok)
                {
                    error = null;
                }
            }

            if (isok)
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

            return Json(result,JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        [ManagerAuthFilter]
        public ActionResult AjaxDeleteSignArgument()
        {
            ResultInfo result = new ResultInfo();
            ErrorType error = null;
            bool isok = false;

            string METHOD_NAME = StringHelper.GetPost("method_name").Trim();
            // Lower-casing mirrors AjaxAddSignArgument, so a name posted in any letter case is
            // sent to DeleteSignArgument in the stored lower-case form.
            string ARGUMENT_NAME = StringHelper.GetPost("argument_name").Trim().ToLower();

            if (string.IsNullOrEmpty(METHOD_NAME))
            {
                isok = false;
                error = Error.NewError("", "Method name can not empty.");
            }
            else if (string.IsNullOrEmpty(ARGUMENT_NAME))
            {
                isok = false;
                error = Error.NewError("", "Argument name can not empty.");
            }
            else
            {
                isok = MethodManager.DeleteSignArgument(METHOD_NAME,ARGUMENT_NAME,out error);
                if (isok)
                {
                    error = null;
                }
            }

            if (isok)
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

        #endregion

        #region UnSign Argument

        /// <summary>
        /// Mirrors SignArguments, placing the GetUnSignArguments results in
        /// ViewData["UnSignArguments"] beside the method model.
        /// </summary>
        [ManagerAuthFilter]
        [HttpGet]
        public ActionResult UnSignArguments(string id)
        {
            string METHOD_NAME = id;

            MethodInfo methodInfo = MethodManager.GetMethod(METHOD_NAME);

            ViewData["UnSignArguments"] = MethodManager.GetUnSignArguments(METHOD_NAME);

            return View(methodInfo);
        }

        [ManagerAuthFilter]
        [HttpPost]
        public ActionResult AjaxAddUnSignArgument()
        {
            ResultInfo result = new ResultInfo();
            ErrorType error = null;
            bool isok = false;

            MethodUnSignArgumentInfo arg = new MethodUnSignArgumentInfo();
            arg.METHOD_NAME = StringHelper.GetPost("method_name").Trim();
            // Same trimming and lower-casing of the argument name as the sign-argument actions;
            // the value may again be empty, and only name, method and datatype are required.
            arg.ARGUMENT_NAME = StringHelper.GetPost("argument_name").Trim().ToLower();
            arg.ARGUMENT_VALUE = StringHelper.GetPost("argument_value").Trim();
            arg.ARGUMENT_DATATYPE = StringHelper.GetPost("argument_datatype").Trim();
            arg.ARGUMENT_DESC = StringHelper.GetPost("argument_desc");

            if (string.IsNullOrEmpty(arg.METHOD_NAME))
            {
                isok = false;
                error = Error.NewError("", "Method name can not empty.");
            }
            else if (string.IsNullOrEmpty(arg.ARGUMENT_NAME))
            {
                isok = false;
                error = Error.NewError("", "Argument name can not empty.");
            }
            else if (string.IsNullOrEmpty(arg.ARGUMENT_DATATYPE))
            {
                isok = false;
                error = Error.NewError("", "Argument datatype can not empty.");
            }
            else
            {
                isok = MethodManager.AddUnSignArgument(arg, out error);
                if (isok)
                {
                    error = null;
                }
            }

            if (isok)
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

        [ManagerAuthFilter]
        [HttpPost]
        public ActionResult AjaxDeleteUnSignArgument()
        {
            ResultInfo result = new ResultInfo();
            ErrorType error = null;
            bool isok = false;

            string METHOD_NAME = StringHelper.GetPost("method_name").Trim();
            // Lower-cased to match the form AjaxAddUnSignArgument stores, e.g. "Page" becomes
            // "page" before DeleteUnSignArgument.
            string ARGUMENT_NAME = StringHelper.GetPost("argument_name").Trim().ToLower();

            if (string.IsNullOrEmpty(METHOD_NAME))
            {
                isok = false;
                error = Error.NewError("", "Method name can not empty.");
            }
            else if (string.IsNullOrEmpty(ARGUMENT_NAME))
            {
                isok = false;
                error = Error.NewError("", "Argument name can not empty.");
            }
            else
            {
                isok = MethodManager.DeleteUnSignArgument(METHOD_NAME, ARGUMENT_NAME, out error);
                if (isok)
                {
                    error = null;
                }
            }

            if (isok)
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

        #endregion

        #region Method Category

        [ManagerAuthFilter]
        [HttpGet]
        public ActionResult CategoryAdd()
        {
            return View();
        }

        [ManagerAuthFilter]
        [HttpPost]
        public ActionResult AjaxCategoryAdd()
        {
            ResultInfo result = new ResultInfo();
            ErrorType error = null;
            bool isok = false;

            MethodCategoryInfo cate = new MethodCategoryInfo();
            cate.CATEGORY_CD = StringHelper.GetPost("category_cd").Trim();
            cate.CATEGORY_NAME = StringHelper.GetPost("category_name").Trim();
            // Description and display order are not trimmed: an order of only spaces is not empty,
            // so it passes the check below and reaches AddCategory as posted. The order is a
            // string, and no numeric check is made here.
            cate.CATEGORY_DESC = StringHelper.GetPost("category_desc");
            cate.CATEGORY_ORDER = StringHelper.GetPost("category_order");

            // Code, name and display order are checked in that order; an empty code wins over any
            // other missing field.
            if (string.IsNullOrEmpty(cate.CATEGORY_CD))
            {
                isok = false;
                error = Error.NewError("", "Category code can not empty.");
            }
            else if (string.IsNullOrEmpty(cate.CATEGORY_NAME))
            {
                isok = false;
                error = Error.NewError("", "Category name can not empty.");
            }
            else if (string.IsNullOrEmpty(cate.CATEGORY_ORDER))
            {
                isok = false;
                error = Error.NewError("", "Category display order can not empty.");
            }
            else
            {
                isok = MethodManager.AddCategory(cate, out error);
                if (isok)
                {
                    error = null;
                }
            }

            if (isok)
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

        [ManagerAuthFilter]
        [HttpGet]
        public ActionResult CategoryMod(string id)
        {
            // Loads the category whose code is the route id and renders it as the form model.
            string CATEGORY_CD = id;

            MethodCategoryInfo cate = MethodManager.GetCategory(CATEGORY_CD);

            return View(cate);
        }

        [ManagerAuthFilter]
        [HttpPost]
        public ActionResult AjaxCategoryMod()
        {
            ResultInfo result = new ResultInfo();
            ErrorType error = null;
            bool isok = false;

            MethodCategoryInfo cate = new MethodCategoryInfo();
            cate.CATEGORY_CD = StringHelper.GetPost("category_cd").Trim();
            cate.CATEGORY_NAME = StringHelper.GetPost("category_name").Trim();
            cate.CATEGORY_DESC = StringHelper.GetPost("category_desc");
            // As in AjaxCategoryAdd, category_order is untrimmed and only tested for emptiness
            // before ModifyCategory.
            cate.CATEGORY_ORDER = StringHelper.GetPost("category_order");

            if (string.IsNullOrEmpty(cate.CATEGORY_CD))
            {
                isok = false;
                error = Error.NewError("", "Category code can not empty.");
            }
            else if (string.IsNullOrEmpty(cate.CATEGORY_NAME))
            {
                isok = false;
                error = Error.NewError("", "Category name can not empty.");
            }
            else if (string.IsNullOrEmpty(cate.CATEGORY_ORDER))
            {
                isok = false;
                error = Error.NewError("", "Category display order can not empty.");
            }
            else
            {
                isok = MethodManager.ModifyCategory(cate, out error);
                if (isok)
                {
                    error = null;
                }
            }

            if (isok)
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
        /// Has no verb attribute, so unlike the other views in this class it answers any HTTP
        /// method.
        /// </summary>
        [ManagerAuthFilter]
        public ActionResult CategoryList()
        {
            IList<MethodCategoryInfo> cates = MethodManager.GetCategories();
            return View(cates);
        }

        [ManagerAuthFilter]
        [HttpPost]
        public ActionResult AjaxCategoryDel()
        {
            ResultInfo result = new ResultInfo();
            ErrorType error = null;
            bool isok = false;

            // category_cd is not trimmed, so surrounding spaces go to DeleteCategory as posted;
            // only an empty value is caught locally.
            string CATEGORY_CD = StringHelper.GetPost("category_cd");
            if (string.IsNullOrEmpty(CATEGORY_CD))
            {
                isok = false;
                error = Error.NewError("", "Category code can not empty.");
            }
            else
            {
                isok = MethodManager.DeleteCategory(CATEGORY_CD, out error);
                if (isok)
                {
                    error = null;
                }
            }

            if (isok)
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

        #endregion

        #region Method In Consumer Level

        /// <summary>
        /// Uses the level record as the model. ViewData["Methods"] holds the list from
        /// GetMethods(""), and ViewData["SelectedMethods"] holds the methods already linked to the
        /// level.
        /// </summary>
        [ManagerAuthFilter]
        [HttpGet]
        public ActionResult Pop_MethodInLevel(string id)
        {
            string CONSUMER_LEVEL = id;

            ConsumerLevelInfo consumerLevelInfo = ConsumerManager.GetConsumerLevel(CONSUMER_LEVEL);

            IList<MethodInfo> allMethods = MethodManager.GetMethods("");
            ViewData["Methods"] = allMethods;

            IList<MethodInLevelInfo> selectedMethods = ConsumerManager.GetMethodsInConsumerLevel(CONSUMER_LEVEL);
            ViewData["SelectedMethods"] = selectedMethods;

            return View(consumerLevelInfo);
        }

        [HttpPost]
        [ManagerAuthFilter]
        public ActionResult AjaxSaveMethodsToLevel()
        {
            ResultInfo result = new ResultInfo();
            ErrorType error = null;
            bool isok = false;

            string CONSUMER_LEVEL = StringHelper.GetPost("consumer_level").Trim();
            // str_methods is comma-separated with empty entries dropped, e.g. "m1,,m2," gives
            // ["m1","m2"] and an empty post gives an empty array; entries are not trimmed, so "m1,
            // m2" yields "m1" and " m2".
            string[] strMethods = StringHelper.GetPost("str_methods").Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            if (string.IsNullOrEmpty(CONSUMER_LEVEL))
            {
                isok = false;
                error = Error.NewError("", "Consumer level can not empty.");
            }
            else
            {
                // The whole array goes to SaveMethodsToConsumerLevel in one call, even when it is
                // empty; the level is the only field checked locally.
                isok = ConsumerManager.SaveMethodsToConsumerLevel(CONSUMER_LEVEL, strMethods, out error);
                if (isok)
                {
                    error = null;
                }
            }

            if (isok)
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

        #endregion

    }
}
