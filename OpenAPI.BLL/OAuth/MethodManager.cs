/*
 * Exposes static operations over API method metadata: method categories, the methods themselves,
 * their signed and unsigned argument lists, and which methods belong to a consumer level. Every
 * member passes its arguments straight to one shared data-access object and returns its result
 * unchanged, so any validation or error reporting happens there. Write operations return a bool
 * and set an ErrorType out parameter.
 */
using System.Data.SqlClient; 
using System.Collections;
using System.Collections.Generic;
using OpenAPI.DALFactory;
using OpenAPI.IDAL;
using OpenAPI.Model;
using OpenAPI.Model.Comm;
using OpenAPI.Model.OAuth;

namespace OpenAPI.BLL.OAuth
{
	public class MethodManager
	{
		/// <summary>
		/// Created once by the factory during type initialization and shared by all calls; if
		/// creation throws, every later use of the class fails with a type initialization error.
		/// </summary>
		private static readonly OpenAPI.IDAL.OAuth.IMethod dal = OpenAPI.DALFactory.OAuth.DataAccess.CreateMethod();

		public static bool AddCategory( MethodCategoryInfo category,out ErrorType error)
		{
			return dal.AddCategory(category, out error);
		}

		public static bool ModifyCategory( MethodCategoryInfo category,out ErrorType error)
		{
			return dal.ModifyCategory(category, out error);
		}

		public static bool DeleteCategory( string category_cd,out ErrorType error)
		{
			return dal.DeleteCategory(category_cd, out error);
		}

		public static MethodCategoryInfo GetCategory( string category_cd)
		{
			return dal.GetCategory(category_cd);
		}

		public static IList<MethodCategoryInfo> GetCategories()
		{
			return dal.GetCategories();
		}
		
		public static bool Add( MethodInfo method,out ErrorType error)
		{
			return dal.Add(method, out error);
		}

		public static bool Mod( MethodInfo method,out ErrorType error)
		{
			return dal.Mod(method, out error);
		}

		public static bool Delete( string method_name,out ErrorType error)
		{
			return dal.Delete(method_name, out error);
		}

		/// <summary>
		/// The used_yn filter is passed through as given; this layer neither checks nor interprets
		/// its value.
		/// </summary>
		public static IList<MethodInfo> GetMethods( string used_yn)
		{
			return dal.GetMethods(used_yn);
		}

		public static MethodInfo GetMethod( string method_name)
		{
			return dal.GetMethod(method_name);
		}

		public static bool AddSignArgument( MethodSignArgumentInfo argument,out ErrorType error)
		{
			return dal.AddSignArgument(argument, out error);
		}

		public static bool DeleteSignArgument( string method_name, string argument_name,out ErrorType error)
		{
			return dal.DeleteSignArgument(method_name, argument_name, out error);
		}

		public static bool AddUnSignArgument( MethodUnSignArgumentInfo argument,out ErrorType error)
		{
			return dal.AddUnSignArgument(argument, out error);
		}

		public static bool DeleteUnSignArgument( string method_name, string argument_name,out ErrorType error)
		{
			return dal.DeleteUnSignArgument(method_name, argument_name, out error);
		}

		public static IList<MethodUnSignArgumentInfo> GetUnSignArguments( string api_method)
		{
			return dal.GetUnSignArguments(api_method);
		}

		public static IList<MethodSignArgumentInfo> GetSignArguments( string api_method)
		{
			return dal.GetSignArguments(api_method);
		}

		public static IList<MethodInLevelInfo> GetMethodsInConsumerLevel(string consumer_level)
		{
			return dal.GetMethodsInConsumerLevel(consumer_level);
		}

		/// <summary>
		/// The whole array is handed over in a single call; whether it replaces or adds to the
		/// level's existing assignments is decided by the data-access object.
		/// </summary>
		public static bool SaveMethodsToConsumerLevel(string consumer_level, string[] arr_method,out ErrorType error)
		{
			return dal.SaveMethodsToConsumerLevel(consumer_level, arr_method, out error);
		}
	}
}
