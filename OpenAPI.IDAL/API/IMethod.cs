/*
 * Data-access contract for API method metadata in three groups: categories, methods, and each
 * method's signed and unsigned arguments. Writes return bool and report why they failed through an
 * ErrorType out parameter, while reads return the item or a list. Arguments are identified by
 * method name plus argument name.
 */
using System.Collections.Generic;
using OpenAPI.Model.API;
using OpenAPI.Model.Comm;

namespace OpenAPI.IDAL.API
{
    public interface IMethod
    {
        bool AddCategory(MethodCategoryInfo category, out ErrorType error);
        bool ModifyCategory(MethodCategoryInfo category, out ErrorType error);
        bool DeleteCategory(string category_cd, out ErrorType error);
        MethodCategoryInfo GetCategory(string category_cd);
        IList<MethodCategoryInfo> GetCategories();

        bool Add(MethodInfo method, out ErrorType error);
        bool Mod(MethodInfo method, out ErrorType error);
        bool Delete(string method_name, out ErrorType error);
        /// <summary>
        /// The used flag is passed as a string, while the tests set MethodInfo.USED_YN as the char
        /// 'Y'.
        /// </summary>
        IList<MethodInfo> GetMethods(string used_yn);
        MethodInfo GetMethod(string method_name);

        bool AddSignArgument(MethodSignArgumentInfo argument, out ErrorType error);
        bool DeleteSignArgument(string method_name, string argument_name, out ErrorType error);
        bool AddUnSignArgument(MethodUnSignArgumentInfo argument, out ErrorType error);
        bool DeleteUnSignArgument(string method_name, string argument_name, out ErrorType error);
        IList<MethodUnSignArgumentInfo> GetUnSignArguments(string api_method);
        IList<MethodSignArgumentInfo> GetSignArguments(string api_method);
    }
}
