/*
 * Locates the OpenID user data-access object by the name "OpenID.UserDAL" through
 * ReflectServiceLocator and returns it as IUser.
 */
using OpenAPI.IDAL.OpenID;
using Utility;

namespace OpenAPI.DALFactory.OpenID
{
    public class DataAccess
    {
        private static readonly string path = "OpenID.";

        private DataAccess()
        { }

        public static IUser CreateUser()
        {
            return (IUser)ReflectServiceLocator.LocateObject("OpenAPI_DAL", path + "UserDAL");
        }
    }
}
