/*
 * Data-access contract for OpenID users: register, check a login, and manage each user's token,
 * which is first requested and then authorized, as the tests do.
 */
using OpenAPI.Model.Comm;
using OpenAPI.Model.OpenID;

namespace OpenAPI.IDAL.OpenID
{
    public interface IUser
    {
        UserInfo Register(UserInfo user, out ErrorType error);
        bool ValidateUser(string login_id, string login_pwd);
        string GetUserIdByLoginId(string login_id);
        VUserInfo GetUserInfo(string user_id, string user_token);
        UserTokenInfo RequestToken(UserTokenInfo token, out ErrorType error);
        UserTokenInfo GetToken(string user_id, out ErrorType error);
        bool AuthorizeToken(UserTokenInfo token, out ErrorType error);
        string GetTokenSecret(string user_id, string str_token);
    }
}
