/*
 * Creates API data-access objects through ReflectServiceLocator and returns them as interfaces, so
 * callers never name a concrete class.
 */
using OpenAPI.IDAL.API;
using Utility;

namespace OpenAPI.DALFactory.API
{
    public class DataAccess
    {
        /// <summary>
        /// Prefixed to each located class name, e.g. "API.MethodDAL".
        /// </summary>
        private static readonly string path = "API.";

        private DataAccess()
        { }

        public static IMethod CreateMethod()
        {
            return (IMethod)ReflectServiceLocator.LocateObject("OpenAPI_DAL", path + "MethodDAL");
        }

        public static IDocument CreateDocument()
        {
            return (IDocument)ReflectServiceLocator.LocateObject("OpenAPI_DAL", path + "DocumentDAL");
        }
    }
}
