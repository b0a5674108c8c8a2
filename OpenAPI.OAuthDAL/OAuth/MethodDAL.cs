/*
 * Data access for API method categories, API methods and their signed and unsigned argument lists,
 * built on a LINQ to SQL data context whose connection string comes from the configuration entry
 * SQLConnString_OpenAPI. Each public method creates a fresh context through GetNewInstance, looks
 * up the target row by its key, then inserts, updates or deletes and calls SubmitChanges, so no
 * tracked entities carry over between calls. Write methods report their outcome through a bool and
 * an out ErrorType: true with a null error on success, a not-found or already-exists message when
 * the key check fails, and a generic database error when SubmitChanges throws. Only DeleteCategory
 * spans several rows, wrapping a category and its methods in one explicit transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.Data;
using System.Data.Common;

using OpenAPI.IDAL.OAuth;
using OpenAPI.Model.OAuth;
using OpenAPI.Model.Comm;

namespace OpenAPI.OAuthDAL.OAuth
{
    /// <summary>
    /// Inherits the data context and implements IMethod; the instance holds its own connection, but
    /// every member queries through a separate context obtained from GetNewInstance.
    /// </summary>
    public class MethodDAL : OAuthDataContext, IMethod
    {
        
        public MethodDAL()
            : base(ConfigurationManager.ConnectionStrings["SQLConnString_OpenAPI"].ConnectionString)
        {
            // A CommandTimeout of zero lets the context's commands wait without a time limit, so
            // long queries are not cut off by the default timeout.
            this.CommandTimeout = 0;
        }

        /// <summary>
        /// Builds a new context on each call, so every operation has its own change tracker and
        /// entities loaded in one call are not tracked by another.
        /// </summary>
        public static MethodDAL GetNewInstance()
        {
            return new MethodDAL();
        }


        #region 应用API方法分类配置

        /// <summary>
        /// Inserts a category only when no row has the same CATEGORY_CD; the caller's object itself
        /// is attached and submitted as given.
        /// </summary>
        public bool AddCategory(MethodCategoryInfo category, out ErrorType error)
        {
            bool ret = false;
            error = null;
            OAuthDataContext db = GetNewInstance();
            // SingleOrDefault runs outside the try block, so if more than one row shared the code,
            // the exception would reach the caller instead of becoming an ErrorType.
            MethodCategoryInfo m = (from c in db.MethodCategoryInfos where c.CATEGORY_CD == category.CATEGORY_CD select c).SingleOrDefault();
            if (m == null)
            {
                try
                {
                    db.MethodCategoryInfos.InsertOnSubmit(category);
                    db.SubmitChanges();
                    ret = true;
                    error = null;
                }
                catch
                {
                    ret = false;
                    // Any exception from SubmitChanges is folded into this generic message, and
                    // the exception itself is discarded.
                    error = Error.NewError("", "Database Error");
                }
            }
            else
            {
                ret = false;
                error = Error.NewError("", "已存在此编码的分类");
            }
            return ret;
        }

        /// <summary>
        /// Finds the stored row by CATEGORY_CD and copies only the name, description and order onto
        /// it, so the code itself cannot be changed through this method.
        /// </summary>
        public bool ModifyCategory(MethodCategoryInfo category, out ErrorType error)
        {
            bool ret = false;
            error = null;
            OAuthDataContext db = GetNewInstance();
            MethodCategoryInfo m = (from c in db.MethodCategoryInfos where c.CATEGORY_CD == category.CATEGORY_CD select c).SingleOrDefault();
            if (m != null)
            {
                try
                {
                    m.CATEGORY_NAME = category.CATEGORY_NAME;
                    m.CATEGORY_DESC = category.CATEGORY_DESC;
                    m.CATEGORY_ORDER = category.CATEGORY_ORDER;

                    // SubmitChanges writes only the columns the context saw change on the tracked
                    // row m; the caller's category object is never attached.
                    db.SubmitChanges();
                    ret = true;
                    error = null;
                }
                catch
                {
                    ret = false;
                    error = Error.NewError("", "Database Error");
                }
            }
            else
            {
                ret = false;
                error = Error.NewError("", "不存在此编码的分类");
            }
            return ret;
        }

        /// <summary>
        /// 删除某一分类，所有相关的方法也一起删除
        /// </summary>
        public bool DeleteCategory(string category_cd, out ErrorType error)
        {
            bool ret = false;
            error = null;
            OAuthDataContext db = GetNewInstance();
            // The lookup happens before the connection is opened, so a missing code returns an
            // error without starting a transaction.
            MethodCategoryInfo m = (from c in db.MethodCategoryInfos where c.CATEGORY_CD == category_cd select c).SingleOrDefault();
            if (m != null)
            {
                DbTransaction trans = null;

                // The connection is opened by hand and the transaction is assigned to
                // db.Transaction so that SubmitChanges runs inside it rather than using its own.
                db.Connection.Open();
                trans = db.Connection.BeginTransaction();
                db.Transaction = trans;

                try
                {

                    // Example: a category with three methods queues three method deletes plus the
                    // category delete, and one SubmitChanges sends all four inside the
                    // transaction, so either every row goes or none does.
                    IList<MethodInfo> lst = (from mt in db.MethodInfos where mt.CATEGORY_CD == category_cd select mt).ToList();
                    db.MethodInfos.DeleteAllOnSubmit(lst);
                    db.MethodCategoryInfos.DeleteOnSubmit(m);

                    db.SubmitChanges();
                    ret = true;
                    error = null;
                }
                catch
                {
                    ret = false;
                    error = Error.NewError("", "Database Error");
                }
                // Commit or rollback comes after the catch, so both outcomes pass through here
                // before the connection is closed.
                if (ret) db.Transaction.Commit();
                else db.Transaction.Rollback();
                db.Connection.Close();
            }
            else
            {
                ret = false;
                error = Error.NewError("", "不存在此编码的分类");
            }
            return ret;
        }

        /// <summary>
        /// Returns null when no category has the given code.
        /// </summary>
        public MethodCategoryInfo GetCategory(string category_cd)
        {
            OAuthDataContext db = GetNewInstance();
            MethodCategoryInfo m = (from c in db.MethodCategoryInfos where c.CATEGORY_CD == category_cd select c).SingleOrDefault();
            return m;
        }

        /// <summary>
        /// 获取所有应用API方法分类信息
        /// </summary>
        public IList<MethodCategoryInfo> GetCategories()
        {
            OAuthDataContext db = GetNewInstance();
            // No ordering is applied, so the sequence is whatever the database returns.
            IList<MethodCategoryInfo> lst = (from c in db.MethodCategoryInfos select c).ToList();
            return lst;
        }

        #endregion


        #region 应用API方法
        
        /// <summary>
        /// METHOD_NAME acts as the unique key: insertion is refused when any method already has
        /// that name, and the error message includes the name.
        /// </summary>
        public bool Add(MethodInfo method, out ErrorType error)
        {
            bool ret = false;
            error = null;
            OAuthDataContext db = GetNewInstance();
            MethodInfo m = (from c in db.MethodInfos where c.METHOD_NAME == method.METHOD_NAME select c).SingleOrDefault();
            if (m == null)
            {
                try
                {
                    db.MethodInfos.InsertOnSubmit(method);
                    db.SubmitChanges();
                    ret = true;
                    error = null;
                }
                catch
                {
                    ret = false;
                    error = Error.NewError("", "Database Error");
                }
            }
            else
            {
                ret = false;
                error = Error.NewError("", "Exists Method[" + method.METHOD_NAME + "]");
            }
            return ret;
        }

        /// <summary>
        /// Finds the method by name and copies the text, description, return, order and USED_YN;
        /// the name and CATEGORY_CD keep their stored values.
        /// </summary>
        public bool Mod(MethodInfo method, out ErrorType error)
        {
            bool ret = false;
            error = null;
            OAuthDataContext db = GetNewInstance();
            MethodInfo m = (from c in db.MethodInfos where c.METHOD_NAME == method.METHOD_NAME select c).SingleOrDefault();
            if (m != null)
            {
                try
                {
                    m.METHOD_TEXT = method.METHOD_TEXT;
                    m.METHOD_DESC = method.METHOD_DESC;
                    m.METHOD_RETURN = method.METHOD_RETURN;
                    m.METHOD_ORDER = method.METHOD_ORDER;
                    m.USED_YN = method.USED_YN;
                    db.SubmitChanges();
                    ret = true;
                    error = null;
                }
                catch
                {
                    ret = false;
                    error = Error.NewError("", "Database Error");
                }
            }
            else
            {
                ret = false;
                error = Error.NewError("", "Not Exists Method["+method.METHOD_NAME+"]");
            }
            return ret;
        }

        /// <summary>
        /// Removes one method by name; this method issues no delete for that method's sign or
        /// unsign argument rows.
        /// </summary>
        public bool Delete(string method_name, out ErrorType error)
        {
            bool ret = false;
            error = null;
            OAuthDataContext db = GetNewInstance();
            MethodInfo m = (from c in db.MethodInfos where c.METHOD_NAME == method_name select c).SingleOrDefault();
            if (m != null)
            {
                try
                {                    
                    db.MethodInfos.DeleteOnSubmit(m);
                    db.SubmitChanges();
                    ret = true;
                    error = null;
                }
                catch
                {
                    ret = false;
                    error = Error.NewError("", "Database Error");
                }
            }
            else
            {
                ret = false;
                error = Error.NewError("", "Not Exists Method[" + method_name + "]");
            }
            return ret;
        }

        /// <summary>
        /// Loads every method into memory, then filters and sorts there. A null or empty used_yn
        /// means no filter; otherwise a row is kept only when the string form of USED_YN equals
        /// used_yn exactly.
        /// </summary>
        public IList<MethodInfo> GetMethods(string used_yn)
        {
            OAuthDataContext db = GetNewInstance();
            IList<MethodInfo> lst = (from m in db.MethodInfos select m).ToList();
            if (!string.IsNullOrEmpty(used_yn))
                lst = lst.Where<MethodInfo>(m => m.USED_YN.ToString() == used_yn).ToList();
            // Ordering is by METHOD_ORDER as a string, so values compare character by character:
            // orders "1", "2" and "10" come back as "1", "10", "2".
            return lst.OrderBy<MethodInfo, string>(m => m.METHOD_ORDER).ToList();
        }

        /// <summary>
        /// Returns null for an unknown name; more than one row with that name would make
        /// SingleOrDefault throw.
        /// </summary>
        public MethodInfo GetMethod(string method_name)
        {
            OAuthDataContext db = GetNewInstance();
            MethodInfo m = (from c in db.MethodInfos where c.METHOD_NAME == method_name select c).SingleOrDefault();
            return m;
        }
        #endregion


        
        #region 验签、非验签参数
        
        /// <summary>
        /// The pair of METHOD_NAME and ARGUMENT_NAME is the key; a duplicate pair leaves ret at its
        /// initial false and sets the already-exists message.
        /// </summary>
        public bool AddSignArgument(MethodSignArgumentInfo argument, out ErrorType error)
        {
            bool ret = false;
            error = null;
            OAuthDataContext db = GetNewInstance();
            MethodSignArgumentInfo m = (from a in db.MethodSignArgumentInfos
                                        where a.METHOD_NAME == argument.METHOD_NAME && a.ARGUMENT_NAME == argument.ARGUMENT_NAME
                                        select a).SingleOrDefault();
            if (m == null)
            {
                try
                {
                    db.MethodSignArgumentInfos.InsertOnSubmit(argument);
                    db.SubmitChanges();
                    ret = true;
                    error = null;
                }
                catch
                {
                    ret = false;
                    error = Error.NewError("", "Database Error");
                }
            }
            else
            {
                error = Error.NewError("", "Exists Argument[" + argument.ARGUMENT_NAME + "]");
            }
            return ret;
        }

        /// <summary>
        /// Lowercases argument_name before comparing, while AddSignArgument compares the name as
        /// given; whether a stored mixed-case name still matches depends on the database collation.
        /// A missing pair leaves ret false.
        /// </summary>
        public bool DeleteSignArgument(string method_name, string argument_name, out ErrorType error)
        {
            bool ret = false;
            error = null;
            OAuthDataContext db = GetNewInstance();
            MethodSignArgumentInfo m = (from a in db.MethodSignArgumentInfos
                                        where a.METHOD_NAME == method_name && a.ARGUMENT_NAME == argument_name.ToLower()
                                        select a).SingleOrDefault();
            if (m != null)
            {
                try
                {
                    db.MethodSignArgumentInfos.DeleteOnSubmit(m);
                    db.SubmitChanges();
                    ret = true;
                    error = null;
                }
                catch
                {
                    ret = false;
                    error = Error.NewError("", "Database Error");
                }
            }
            else
            {
                error = Error.NewError("", "Not Exists Argument[" + argument_name+ "]");
            }
            return ret;
        }

        /// <summary>
        /// Applies the same duplicate-pair rule as AddSignArgument, but to the unsigned argument
        /// table.
        /// </summary>
        public bool AddUnSignArgument(MethodUnSignArgumentInfo argument, out ErrorType error)
        {
            bool ret = false;
            error = null;
            OAuthDataContext db = GetNewInstance();
            MethodUnSignArgumentInfo m = (from a in db.MethodUnSignArgumentInfos
                                        where a.METHOD_NAME == argument.METHOD_NAME && a.ARGUMENT_NAME == argument.ARGUMENT_NAME
                                        select a).SingleOrDefault();
            if (m == null)
            {
                try
                {
                    db.MethodUnSignArgumentInfos.InsertOnSubmit(argument);
                    db.SubmitChanges();
                    ret = true;
                    error = null;
                }
                catch
                {
                    ret = false;
                    error = Error.NewError("", "Database Error");
                }
            }
            else
            {
                error = Error.NewError("", "Exists Argument[" + argument.ARGUMENT_NAME + "]");
            }
            return ret;
        }

        /// <summary>
        /// Mirrors DeleteSignArgument on the unsigned table, including the lowercasing of
        /// argument_name before the comparison.
        /// </summary>
        public bool DeleteUnSignArgument(string method_name, string argument_name, out ErrorType error)
        {
            bool ret = false;
            error = null;
            OAuthDataContext db = GetNewInstance();
            MethodUnSignArgumentInfo m = (from a in db.MethodUnSignArgumentInfos
                                        where a.METHOD_NAME == method_name && a.ARGUMENT_NAME == argument_name.ToLower()
                                        select a).SingleOrDefault();
            if (m != null)
            {
                try
                {
                    db.MethodUnSignArgumentInfos.DeleteOnSubmit(m);
                    db.SubmitChanges();
                    ret = true;
                    error = null;
                }
                catch
                {
                    ret = false;
                    error = Error.NewError("", "Database Error");
                }
            }
            else
            {
                error = Error.NewError("", "Not Exists Argument[" + argument_name + "]");
            }
            return ret;
        }

        /// <summary>
        /// The filter and the ordering by ARGUMENT_NAME are part of the query, so the database does
        /// the sorting; an unknown method yields an empty list, not null.
        /// </summary>
        public IList<MethodUnSignArgumentInfo> GetUnSignArguments(string api_method)
        {
            OAuthDataContext db = GetNewInstance();
            IList<MethodUnSignArgumentInfo> lst = (from a in db.MethodUnSignArgumentInfos
                                        where a.METHOD_NAME == api_method                                       
                                        select a).OrderBy(a => a.ARGUMENT_NAME).ToList();
            return lst;
        }

        /// <summary>
        /// Runs the same query as GetUnSignArguments against the signed argument table, with the
        /// same ordering and the same empty-list result for an unknown method.
        /// </summary>
        public IList<MethodSignArgumentInfo> GetSignArguments(string api_method)
        {
            OAuthDataContext db = GetNewInstance();
            IList<MethodSignArgumentInfo> lst = (from a in db.MethodSignArgumentInfos
                                        where a.METHOD_NAME == api_method
                                        select a).OrderBy(a => a.ARGUMENT_NAME).ToList();
            return lst;
        }

        #endregion
    }
}
