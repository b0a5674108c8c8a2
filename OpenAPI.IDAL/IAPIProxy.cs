/*
 * Runs a named API method with unsigned and signed argument lists, returning a string.
 */
using System.Collections;

namespace OpenAPI.IDAL
{
    public interface IAPIProxy
    {
        string ExecuteAPIMethod(string method, ArrayList unSignArgumets, ArrayList signArgumets);
    }
}
