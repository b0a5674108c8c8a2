/*
 * Static facade for API method metadata, covering method categories, the methods themselves and
 * each method's sign and unsign argument lists. Every call goes straight to one shared IMethod and
 * returns its result and out error untouched. No validation, caching or ordering is added here.
 * Any rule, such as needing a category or method to exist before something is attached to it, is
 * left to the data layer.
 */
using System.Collections.Generic;

using OpenAPI.Model.Comm;
using OpenAPI.IDAL.API;
using OpenAPI.DALFactory.API;
using OpenAPI.Model.API;


namespace OpenAPI.BLL.API
{
	public class MethodManager
	{
		/// <summary>
		/// Created once on first use of the class and reused by all callers; a factory failure
		/// surfaces as a TypeInitializationException.
		/// </summary>
		private static readonly IMethod dal = DataAccess.CreateMethod();

		public static bool AddCategory(MethodCategoryInfo category, out ErrorType error)
		{
			return dal.AddCategory(category, out error);
		}

		public static bool ModifyCategory(MethodCategoryInfo category, out ErrorType error)
		{
			return dal.ModifyCategory(category, out error);
		}

		public static bool DeleteCategory(string category_cd, out ErrorType error)
		{
			return dal.DeleteCategory(category_cd, out error);
		}

		public static MethodCategoryInfo GetCategory(string category_cd)
		{
			return dal.GetCategory(category_cd);
		}

		/// <summary>
		/// Returns the data layer's list as is, with no copy or filtering.
		/// </summary>
		public static IList<MethodCategoryInfo> GetCategories()
		{
			return dal.GetCategories();
		}

		/// <summary>
		/// Add an API Method
		/// </summary>
		/// <param name="method"></param>
		/// <param name="error"></param>
		/// <returns></returns>
		public static bool Add(MethodInfo method, out ErrorType error)
		{
			return dal.Add(method, out error);
		}

		/// <summary>
		/// Modify an API Method
		/// </summary>
		/// <param name="method"></param>
		/// <param name="error"></param>
		/// <returns></returns>
		public static bool Mod(MethodInfo method, out ErrorType error)
		{
			return dal.Mod(method, out error);
		}

		/// <summary>
		/// Delete an API Method
		/// </summary>
		/// <param name="method_name"></param>
		/// <param name="error"></param>
		/// <returns></returns>
		public static bool Delete(string method_name, out ErrorType error)
		{
			return dal.Delete(method_name, out error);
		}

		/// <summary>
		/// The used_yn filter string is forwarded as given, with no checking of its value here.
		/// </summary>
		public static IList<MethodInfo> GetMethods(string used_yn)
		{
			return dal.GetMethods(used_yn);
		}


		public static MethodInfo GetMethod(string method_name)
		{
			return dal.GetMethod(method_name);
		}

		public static bool AddSignArgument(MethodSignArgumentInfo argument, out ErrorType error)
		{
			return dal.AddSignArgument(argument, out error);
		}

		/// <summary>
		/// Sign and unsign arguments are kept apart, so each kind has its own add, delete and list
		/// call.
		/// </summary>
		public static bool DeleteSignArgument(string method_name, string argument_name, out ErrorType error)
		{
			return dal.DeleteSignArgument(method_name, argument_name, out error);
		}

		public static bool AddUnSignArgument(MethodUnSignArgumentInfo argument, out ErrorType error)
		{
			return dal.AddUnSignArgument(argument, out error);
		}

		public static bool DeleteUnSignArgument(string method_name, string argument_name, out ErrorType error)
		{
			return dal.DeleteUnSignArgument(method_name, argument_name, out error);
		}

		/// <summary>
		/// Takes api_method as its key where the delete calls take method_name; both are passed
		/// through unchanged.
		/// </summary>
		public static IList<MethodUnSignArgumentInfo> GetUnSignArguments(string api_method)
		{
			return dal.GetUnSignArguments(api_method);
		}

		public static IList<MethodSignArgumentInfo> GetSignArguments(string api_method)
		{
			return dal.GetSignArguments(api_method);
		}
	}
}
