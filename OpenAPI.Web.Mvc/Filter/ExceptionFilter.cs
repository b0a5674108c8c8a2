/*
 * Handles an exception thrown by any action it decorates by putting the exception's message in
 * ViewData["ErrorMessage"] and rendering the Error view with that ViewData. It then marks the
 * exception handled so it stops there.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace OpenAPI.Web.Mvc.Filter
{
    public class ExceptionFilter : FilterAttribute, IExceptionFilter
    {
        #region IExceptionFilter Members

        void IExceptionFilter.OnException(ExceptionContext filterContext)
        {
            filterContext.Controller.ViewData["ErrorMessage"] = filterContext.Exception.Message;
            filterContext.Result = new ViewResult
            {
                ViewName = "Error",
                ViewData = filterContext.Controller.ViewData,
            };

            filterContext.ExceptionHandled = true;
        }

        #endregion
    }
}
