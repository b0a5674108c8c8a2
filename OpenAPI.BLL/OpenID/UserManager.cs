/*
 * Static facade over the OpenID user data layer, forwarding registration, login checks and
 * user-token calls to one shared IUser and returning its results and out errors as is.
 */
using OpenAPI.Model.Comm;
using OpenAPI.IDAL.OpenID;
using OpenAPI.DALFactory.OpenID;
using OpenAPI.Model.OpenID;

namespace OpenAPI.BLL.OpenID
{
	public class UserManager
	{
		/// <summary>
		/// Created once on first use of the class; every method shares it.
		/// </summary>
		private static readonly IUser dal = DataAccess.CreateUser();

		/// <summary>
		/// Returns a UserInfo rather than a bool, so callers get the registered record along with
		/// the out error.
		/// </summary>
		public static UserInfo Register(UserInfo user, out ErrorType error)
		{
			return dal.Register(user, out error);
		}

		/// <summary>
		/// The login id and password are passed through exactly as supplied.
		/// </summary>
		public static bool ValidateUser(string login_id, string login_pwd)
		{
			return dal.ValidateUser(login_id, login_pwd);
		}

		public static string GetUserIdByLoginId(string login_id)
		{
			return dal.GetUserIdByLoginId(login_id);
		}

		public static VUserInfo GetUserInfo(string user_id, string user_token)
		{
			return dal.GetUserInfo(user_id, user_token);
		}

		public static UserTokenInfo RequestToken(UserTokenInfo token, out ErrorType error)
		{
			return dal.RequestToken(token, out error);
		}

		public static UserTokenInfo GetToken(string user_id, out ErrorType error)
		{
			return dal.GetToken(user_id, out error);
		}

		public static bool AuthorizeToken(UserTokenInfo token, out ErrorType error)
		{
			return dal.AuthorizeToken(token, out error);
		}

		/// <summary>
		/// Has no out error, so a failed lookup is visible only in the returned string.
		/// </summary>
		public static string GetTokenSecret(string user_id, string str_token)
		{
			return dal.GetTokenSecret(user_id, str_token);
		}
	}
}
