/*
 * Admits a request only when the session holds USER_NAME and its USER_TYPE, lower-cased, equals
 * "manager"; any other request gets an HTTP 401 result. When access is granted, OnAuthorization
 * sets the proxy max age to zero. It also registers a cache validation callback that goes through
 * OnCacheAuthorization, which always returns Invalid, so the output cache treats every stored copy
 * as invalid.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace OpenAPI.Web.Mvc.Filter
{
    public class ManagerAuthFilter : AuthorizeAttribute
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

            // Lower-casing makes the comparison case-insensitive: "Manager" and "MANAGER" both
            // pass.
            if (httpContext.Session["USER_TYPE"].ToString().ToLower() != "manager")
            {
                return false;
            }

            return true;
        }

        protected override void HandleUnauthorizedRequest(AuthorizationContext filterContext)
        {
            filterContext.Result = new HttpUnauthorizedResult();
        }

        private void CacheValidateHandler(HttpContext context, object data, ref HttpValidationStatus validationStatus)
        {
            validationStatus = OnCacheAuthorization(new HttpContextWrapper(context));
        }

        public override void OnAuthorization(AuthorizationContext filterContext)
        {
            if (filterContext == null)
            {
                throw new ArgumentNullException("filterContext");
            }

            if (AuthorizeCore(filterContext.HttpContext))
            {
                HttpCachePolicyBase cachePolicy = filterContext.HttpContext.Response.Cache;
                cachePolicy.SetProxyMaxAge(new TimeSpan(0));
                // The callback reruns the authorization decision whenever a cached response would
                // be served, and OnCacheAuthorization below answers Invalid every time.
                cachePolicy.AddValidationCallback(CacheValidateHandler, null /* data */);
            }
            else
            {

                HandleUnauthorizedRequest(filterContext);
            }
        }

        protected override HttpValidationStatus OnCacheAuthorization(HttpContextBase httpContext)
        {
            return HttpValidationStatus.Invalid;
        }

        #endregion
    }
}
