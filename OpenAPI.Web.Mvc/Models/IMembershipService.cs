/*
 * Declares membership operations as an interface: reading the minimum password length, validating
 * credentials, creating users with a status result, and changing passwords.
 */
using System.Web.Security;
namespace OpenAPI.Web.Mvc.Models
{
    public interface IMembershipService
    {
        int MinPasswordLength { get; }
        bool ValidateUser(string userName, string password);
        MembershipCreateStatus CreateUser(string userName, string password, string email);
        bool ChangePassword(string userName, string oldPassword, string newPassword);
    }
}
