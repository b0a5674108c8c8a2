/*
 * Locates the OAuth consumer data-access object by name and returns it as IConsumer.
 */
using OpenAPI.IDAL.OAuth;
using Utility;

namespace OpenAPI.DALFactory.OAuth
{
    public class DataAccess
    {
        private static readonly string path = "OAuth.";

        private DataAccess()
        { }

        public static IConsumer CreateConsumer()
        {
            // The cast throws when the located object is neither null nor an IConsumer.
            return (IConsumer)ReflectServiceLocator.LocateObject("OpenAPI_DAL", path + "ConsumerDAL");
        }

    }
}
