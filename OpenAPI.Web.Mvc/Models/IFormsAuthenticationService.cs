/*
 * Declares the sign-in and sign-out operations of forms authentication as an interface.
 */
using System.Web;
using System.Web.Security;
namespace OpenAPI.Web.Mvc.Models
{
    public interface IFormsAuthenticationService
    {
        void SignIn(string userName, bool createPersistentCookie);
        void SignOut();
    }
}
