using System;
using System.Web;
using System.Web.Mvc;

namespace OpenAPI.Web.Mvc.Filter
{
    /// <summary>
    /// Lets any signed-in session through (USER_NAME set), manager or consumer. A failed check
    /// returns HTTP 401 like ManagerAuthFilter.
    /// </summary>
    public class AuthFilter : AuthorizeAttribute
    {
        #region Overrides of AuthorizeAttribute

        protected override bool AuthorizeCore(HttpContextBase httpContext)
        {
            if (httpContext == null)
            {
                throw new ArgumentNullException("httpContext");
            }

            return httpContext.Session["USER_NAME"] != null;
        }

        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
        {
            filterContext.Result = new HttpUnauthorizedResult();
        }

        #endregion
    }
}
