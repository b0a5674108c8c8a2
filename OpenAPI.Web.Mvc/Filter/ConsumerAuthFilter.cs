using System;
using System.Web;
using System.Web.Mvc;

namespace OpenAPI.Web.Mvc.Filter
{
    /// <summary>
    /// Lets a consumer session through: USER_NAME set and USER_TYPE equal to "consumer", compared
    /// case-insensitively. A failed check returns HTTP 401.
    /// </summary>
    public class ConsumerAuthFilter : AuthorizeAttribute
    {
        #region Overrides of AuthorizeAttribute

        protected override bool AuthorizeCore(HttpContextBase httpContext)
        {
            if (httpContext == null)
            {
                throw new ArgumentNullException("httpContext");
            }

            if (httpContext.Session["USER_NAME"] == null)
            {
                return false;
            }

            return httpContext.Session["USER_TYPE"].ToString().ToLower() == "consumer";
        }

        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
        {
            filterContext.Result = new HttpUnauthorizedResult();
        }

        #endregion
    }
}
