/*
 * Stores and reads API categories, API methods and each method's signed and unsigned argument
 * lists through LINQ to SQL tables exposed by the inherited data context. Every public method
 * builds its own new context through GetNewInstance, so one call's tracked rows and pending
 * changes never carry into another, and the instance itself serves only as the object that
 * implements IMethod. Writes first look the row up by its key, then insert, update or delete and
 * call SubmitChanges, reporting the outcome as a bool plus an ErrorType rather than by throwing.
 * Category deletion alone runs an explicit transaction, because it removes the category's methods
 * and the category in one unit.
 */
using System;
using System.Data.SqlClient;
using System.Collections;

using System.Collections.Generic;

using System.Linq;
using System.Configuration;
using System.Data.Linq;
using System.Data.Common;
using System.Data;
using System.Linq.Expressions;
using OpenAPI.IDAL.API;
using OpenAPI.Model.API;
using OpenAPI.Model.Comm;

namespace OpenAPI.SQLServerDAL.API
{
    /// <summary>
    /// API 对象数据访问
    /// </summary>
    public class MethodDAL : APIDataContext, IMethod
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MethodDAL()
            : base(ConfigurationManager.ConnectionStrings["SQLConnString_OpenAPI"].ConnectionString)
        {
            // Zero lets commands on this context run with no time limit; since GetNewInstance goes
            // through this constructor, every context made per call gets the same setting.
            this.CommandTimeout = 0;
        }

        /// <summary>
        /// 获取新实例（与当前实例等同的访问数据库的实例）
        /// </summary>
        /// <returns>MethodDAL</returns>
        public static MethodDAL GetNewInstance()
        {
            // Each call opens a context on the same configured connection string; if that entry is
            // missing from configuration, the constructor throws when it reads ConnectionString on
            // the null entry.
            return new MethodDAL();
        }

        /// <summary>
        /// 增加 API 分类
        /// </summary>
        /// <param name="category">分类</param>
        /// <param name="error">错误</param>
        /// <returns>是否成功</returns>
        public bool AddCategory(MethodCategoryInfo category, out ErrorType error)
        {
            bool result = false;
            error = null;
            APIDataContext ado = MethodDAL.GetNewInstance();
            // SingleOrDefault returns null when no category has this code and throws if more than
            // one does; the lookup sits outside the try, so such a throw reaches the caller
            // instead of becoming a "Database Error" result.
            MethodCategoryInfo model = ado.MethodCategoryInfos.Where(c => c.CATEGORY_CD == category.CATEGORY_CD).SingleOrDefault();
            if (model == null)
            {
                try
                {
                    // The caller's object itself is attached and inserted, so after a successful
                    // submit it is tracked by this short-lived context.
                    ado.MethodCategoryInfos.InsertOnSubmit(category);
                    ado.SubmitChanges();
                    result = true;
                    error = null;
                }
                catch
                {
                    result = false;
                    // Any exception from the insert is swallowed and replaced by a generic error,
                    // so the underlying database message does not reach the caller.
                    error = Error.NewError("", "Database Error");
                }
            }
            else
            {
                result = false;
                error = Error.NewError("", "已存在此编码的分类");
            }
            return result;
        }

        /// <summary>
        /// 修改 API 分类
        /// </summary>
        /// <param name="category">分类</param>
        /// <param name="error">错误</param>
        /// <returns>是否成功</returns>
        public bool ModifyCategory(MethodCategoryInfo category, out ErrorType error)
        {
            bool result = false;
            error = null;
            APIDataContext ado = MethodDAL.GetNewInstance();
            // The category code is the key and cannot be changed here; it only selects the row to
            // update.
            MethodCategoryInfo model = ado.MethodCategoryInfos.Where(c => c.CATEGORY_CD == category.CATEGORY_CD).SingleOrDefault();
            if (model != null)
            {
                try
                {
                    // Only name, description and order are copied onto the tracked row, so any
                    // other field set on the incoming object is ignored.
                    model.CATEGORY_NAME = category.CATEGORY_NAME;
                    model.CATEGORY_DESC = category.CATEGORY_DESC;
                    model.CATEGORY_ORDER = category.CATEGORY_ORDER;
                    // SubmitChanges writes only the columns the context saw change; if the copied
                    // values equal the stored ones, nothing is sent and the call still reports
                    // success.
                    ado.SubmitChanges();
                    result = true;
                    error = null;
                }
                catch
                {
                    result = false;
                    error = Error.NewError("", "Database Error");
                }
            }
            else
            {
                result = false;
                error = Error.NewError("", "不存在此编码的分类");
            }
            return result;
        }

        /// <summary>
        /// 删除分类
        /// </summary>
        /// <param name="category_cd">分类编码</param>
        /// <param name="error">错误</param>
        /// <returns>是否成功</returns>
        public bool DeleteCategory(string category_cd, out ErrorType error)
        {
            bool result = false;
            error = null;
            APIDataContext ado = MethodDAL.GetNewInstance();
            MethodCategoryInfo model = ado.MethodCategoryInfos.Where(c => c.CATEGORY_CD == category_cd).SingleOrDefault();
            if (model != null)
            {
                // An explicit transaction is used because two kinds of rows are removed; on
                // failure the rollback keeps the category's methods from being deleted while the
                // category stays, or the reverse.
                DbTransaction trans = null;
                ado.Connection.Open();
                // The connection must be open before BeginTransaction, and assigning the
                // transaction to the context makes the later SubmitChanges run inside it rather
                // than in a transaction of its own.
                trans = ado.Connection.BeginTransaction();
                ado.Transaction = trans;
                try
                {
                    // All methods in the category are loaded first because DeleteAllOnSubmit needs
                    // tracked entities; only method rows and the category row are removed here,
                    // and sign or unsign argument rows are not touched by this method.
                    var ms = ado.MethodInfos.Where(m => m.CATEGORY_CD == category_cd).ToList();
                    ado.MethodInfos.DeleteAllOnSubmit(ms);
                    // Deletes are queued for the methods and then the category, and the single
                    // SubmitChanges sends them all within the one transaction.
                    ado.MethodCategoryInfos.DeleteOnSubmit(model);
                    ado.SubmitChanges();
                    result = true;
                    error = null;
                }
                catch
                {
                    result = false;
                    error = Error.NewError("", "Database Error");
                }

                // Commit or rollback is chosen from result, which is true only when SubmitChanges
                // returned without throwing.
                if (result) { ado.Transaction.Commit(); }
                else { ado.Transaction.Rollback(); }

                // The connection opened above is closed on both paths; the early lookup runs
                // before the explicit open.
                ado.Connection.Close();
            }
            else
            {
                result = false;
                error = Error.NewError("", "不存在此编码的分类");
            }
            return result;
        }

        /// <summary>
        /// 获得 API 分类
        /// </summary>
        /// <param name="category_cd">分类编码</param>
        /// <returns>API 分类</returns>
        public MethodCategoryInfo GetCategory(string category_cd)
        {
            APIDataContext ado = MethodDAL.GetNewInstance();
            // Returns null when no category has this code.
            MethodCategoryInfo result = ado.MethodCategoryInfos.Where(c => c.CATEGORY_CD == category_cd).SingleOrDefault();
            return result;
        }

        /// <summary>
        /// 获得 API 分类列表
        /// </summary>
        /// <returns>API 分类列表</returns>
        public IList<MethodCategoryInfo> GetCategories()
        {
            APIDataContext ado = MethodDAL.GetNewInstance();
            // No ordering is applied, so rows come back in whatever order the database returns
            // them, and CATEGORY_ORDER is not used here.
            IList<MethodCategoryInfo> result = ado.MethodCategoryInfos.Select(c => c).ToList();
            return result;
        }

        /// <summary>
        /// 增加 API 方法
        /// </summary>
        /// <param name="method">方法</param>
        /// <param name="error">错误</param>
        /// <returns>是否成功</returns>
        public bool Add(MethodInfo method, out ErrorType error)
        {
            bool result = false;
            error = null;
            APIDataContext ado = MethodDAL.GetNewInstance();
            // The method name is the uniqueness key; an existing row with the same name blocks the
            // insert before anything is submitted.
            MethodInfo model = ado.MethodInfos.Where(m => m.METHOD_NAME == method.METHOD_NAME).SingleOrDefault();
            if (model == null)
            {
                try
                {
                    ado.MethodInfos.InsertOnSubmit(method);
                    ado.SubmitChanges();
                    result = true;
                    error = null;
                }
                catch
                {
                    result = false;
                    error = Error.NewError("", "Database Error");
                }
            }
            else
            {
                result = false;
                // The duplicate error message includes the method name the caller passed.
                error = Error.NewError("", "Exists Method[" + method.METHOD_NAME + "]");
            }
            return result;
        }

        /// <summary>
        /// 修改 API 方法
        /// </summary>
        /// <param name="method">方法</param>
        /// <param name="error">错误</param>
        /// <returns>是否成功</returns>
        public bool Mod(MethodInfo method, out ErrorType error)
        {
            bool result = false;
            error = null;
            APIDataContext ado = MethodDAL.GetNewInstance();
            // METHOD_NAME only selects the row and is never updated; renaming a method is not
            // possible through this call.
            MethodInfo model = ado.MethodInfos.Where(m => m.METHOD_NAME == method.METHOD_NAME).SingleOrDefault();
            if (model != null)
            {
                try
                {
                    // Text, description, return, order and the used flag are copied; CATEGORY_CD
                    // is not, so a method keeps its category when modified here.
                    model.METHOD_TEXT = method.METHOD_TEXT;
                    model.METHOD_DESC = method.METHOD_DESC;
                    model.METHOD_RETURN = method.METHOD_RETURN;
                    model.METHOD_ORDER = method.METHOD_ORDER;
                    model.USED_YN = method.USED_YN;
                    ado.SubmitChanges();
                    result = true;
                    error = null;
                }
                catch
                {
                    result = false;
                    error = Error.NewError("", "Database Error");
                }
            }
            else
            {
                result = false;
                error = Error.NewError("", "Not Exists Method[" + method.METHOD_NAME + "]");
            }
            return result;
        }

        /// <summary>
        /// 删除 API 方法
        /// </summary>
        /// <param name="method_name">方法名</param>
        /// <param name="error">错误</param>
        /// <returns>是否成功</returns>
        public bool Delete(string method_name, out ErrorType error)
        {
            bool result = false;
            error = null;
            APIDataContext ado = MethodDAL.GetNewInstance();
            // Only the method row is deleted; argument rows stored under the same method name are
            // left in place by this method.
            MethodInfo model = ado.MethodInfos.Where(m => m.METHOD_NAME == method_name).SingleOrDefault();
            if (model != null)
            {
                try
                {
                    ado.MethodInfos.DeleteOnSubmit(model);
                    ado.SubmitChanges();
                    result = true;
                    error = null;
                }
                catch
                {
                    result = false;
                    error = Error.NewError("", "Database Error");
                }
            }
            else
            {
                result = false;
                error = Error.NewError("", "Not Exists Method[" + method_name + "]");
            }
            return result;
        }

        /// <summary>
        /// 获得 API 方法列表
        /// </summary>
        /// <param name="used_yn">是否可用（Y/N/A）</param>
        /// <returns>API 方法列表</returns>
        public IList<MethodInfo> GetMethods(string used_yn)
        {
            APIDataContext ado = MethodDAL.GetNewInstance();
            // Every method row is loaded into memory before filtering, so the status filter and
            // the sort below run in .NET, not in SQL.
            IList<MethodInfo> result = ado.MethodInfos.Select(m => m).ToList();
            // A null or empty status, or "A", returns every method; any other value keeps only rows
            // whose USED_YN text equals it exactly, so a lowercase "y" matches nothing unless stored
            // that way.
            if (!string.IsNullOrEmpty(used_yn) && used_yn != "A")
            {
                result = result.Where(m => m.USED_YN.ToString() == used_yn).ToList();
            }
            // The result is sorted by METHOD_ORDER after filtering; for rows (Y, order 3), (N,
            // order 1), (Y, order 2), passing "Y" returns orders 2 then 3, and passing "A" returns
            // 1, 2, 3.
            return result.OrderBy(m => m.METHOD_ORDER).ToList();
        }

        /// <summary>
        /// 获得 API 方法
        /// </summary>
        /// <param name="method_name">方法名</param>
        /// <returns>API 方法</returns>
        public MethodInfo GetMethod(string method_name)
        {
            APIDataContext ado = MethodDAL.GetNewInstance();
            // Returns null when no method has this name; more than one match throws from
            // SingleOrDefault.
            MethodInfo result = ado.MethodInfos.Where(m => m.METHOD_NAME == method_name).SingleOrDefault();
            return result;
        }

        /// <summary>
        /// 增加 API 方法签名参数
        /// </summary>
        /// <param name="argument">签名参数</param>
        /// <param name="error">错误</param>
        /// <returns>是否成功</returns>
        public bool AddSignArgument(MethodSignArgumentInfo argument, out ErrorType error)
        {
            bool result = false;
            error = null;
            APIDataContext ado = MethodDAL.GetNewInstance();
            // The pair of method name and argument name is the uniqueness key, so one argument
            // name can appear under several methods but only once per method.
            var model = ado.MethodSignArgumentInfos.Where(a => a.METHOD_NAME == argument.METHOD_NAME && a.ARGUMENT_NAME == argument.ARGUMENT_NAME).SingleOrDefault();
            if (model == null)
            {
                try
                {
                    ado.MethodSignArgumentInfos.InsertOnSubmit(argument);
                    ado.SubmitChanges();
                    result = true;
                    error = null;
                }
                catch
                {
                    result = false;
                    error = Error.NewError("", "Database Error");
                }
            }
            else
            {
                // result keeps its initial false in this branch, so the caller sees failure
                // together with the exists error.
                error = Error.NewError("", "Exists Argument[" + argument.ARGUMENT_NAME + "]");
            }
            return result;
        }

        /// <summary>
        /// 删除 API 方法签名参数
        /// </summary>
        /// <param name="method_name">方法名</param>
        /// <param name="argument_name">参数名</param>
        /// <param name="error">错误</param>
        /// <returns>是否成功</returns>
        public bool DeleteSignArgument(string method_name, string argument_name, out ErrorType error)
        {
            bool result = false;
            error = null;
            APIDataContext ado = MethodDAL.GetNewInstance();
            // The argument name is lowercased before it is compared in the query, while the method
            // name is compared as passed; the add method above compares the argument name without
            // lowercasing.
            var model = ado.MethodSignArgumentInfos.Where(a => a.METHOD_NAME == method_name && a.ARGUMENT_NAME == argument_name.ToLower()).SingleOrDefault();
            if (model != null)
            {
                try
                {
                    ado.MethodSignArgumentInfos.DeleteOnSubmit(model);
                    ado.SubmitChanges();
                    result = true;
                    error = null;
                }
                catch
                {
                    result = false;
                    error = Error.NewError("", "Database Error");
                }
            }
            else
            {
                // When no row matches, the error message repeats the argument name the caller
                // passed, not the lowercased form.
                error = Error.NewError("", "Not Exists Argument[" + argument_name + "]");
            }
            return result;
        }

        /// <summary>
        /// 增加 API 方法无须签名参数
        /// </summary>
        /// <param name="argument">无须签名参数</param>
        /// <param name="error">错误</param>
        /// <returns>是否成功</returns>
        public bool AddUnSignArgument(MethodUnSignArgumentInfo argument, out ErrorType error)
        {
            bool result = false;
            error = null;
            APIDataContext ado = MethodDAL.GetNewInstance();
            // Unsigned arguments use the same method-name and argument-name key as signed ones but
            // sit in their own table, so one name may exist in both lists.
            var model = ado.MethodUnSignArgumentInfos.Where(a => a.METHOD_NAME == argument.METHOD_NAME && a.ARGUMENT_NAME == argument.ARGUMENT_NAME).SingleOrDefault();
            if (model == null)
            {
                try
                {
                    ado.MethodUnSignArgumentInfos.InsertOnSubmit(argument);
                    ado.SubmitChanges();
                    result = true;
                    error = null;
                }
                catch
                {
                    result = false;
                    error = Error.NewError("", "Database Error");
                }
            }
            else
            {
                // As with signed arguments, result stays false here and only the error is set.
                error = Error.NewError("", "Exists Argument[" + argument.ARGUMENT_NAME + "]");
            }
            return result;
        }

        /// <summary>
        /// 删除 API 方法无须签名参数
        /// </summary>
        /// <param name="method_name">方法名</param>
        /// <param name="argument_name">参数名</param>
        /// <param name="error">错误</param>
        /// <returns>是否成功</returns>
        public bool DeleteUnSignArgument(string method_name, string argument_name, out ErrorType error)
        {
            bool result = false;
            error = null;
            APIDataContext ado = MethodDAL.GetNewInstance();
            // The argument name is lowercased before the database comparison here too, and the
            // method name is used unchanged.
            var model = ado.MethodUnSignArgumentInfos.Where(a => a.METHOD_NAME == method_name && a.ARGUMENT_NAME == argument_name.ToLower()).SingleOrDefault();
            if (model != null)
            {
                try
                {
                    ado.MethodUnSignArgumentInfos.DeleteOnSubmit(model);
                    ado.SubmitChanges();
                    result = true;
                    error = null;
                }
                catch
                {
                    result = false;
                    error = Error.NewError("", "Database Error");
                }
            }
            else
            {
                // The reported name is the caller's original text, before lowercasing.
                error = Error.NewError("", "Not Exists Argument[" + argument_name + "]");
            }
            return result;
        }

        /// <summary>
        /// 获得 API 方法无须签名参数列表
        /// </summary>
        /// <param name="api_method">方法名</param>
        /// <returns>API 方法无须签名参数列表</returns>
        public IList<MethodUnSignArgumentInfo> GetUnSignArguments(string api_method)
        {
            APIDataContext ado = MethodDAL.GetNewInstance();
            // Filtering by method name and ordering by argument name are both done in the SQL
            // query; a method with no unsigned arguments yields an empty list, not null.
            IList<MethodUnSignArgumentInfo> result = ado.MethodUnSignArgumentInfos.Where(a => a.METHOD_NAME == api_method).OrderBy(a => a.ARGUMENT_NAME).ToList();
            return result;
        }

        /// <summary>
        /// 获得 API 方法签名参数列表
        /// </summary>
        /// <param name="api_method">方法名</param>
        /// <returns>API 方法签名参数列表</returns>
        public IList<MethodSignArgumentInfo> GetSignArguments(string api_method)
        {
            APIDataContext ado = MethodDAL.GetNewInstance();
            // Signed arguments are returned sorted by argument name, so callers that build a
            // signature from this list receive the names in that order; no match gives an empty
            // list.
            IList<MethodSignArgumentInfo> result = ado.MethodSignArgumentInfos.Where(a => a.METHOD_NAME == api_method).OrderBy(a => a.ARGUMENT_NAME).ToList();
            return result;
        }
    }
}
