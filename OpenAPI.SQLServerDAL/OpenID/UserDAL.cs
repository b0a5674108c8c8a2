/*
 * Stores and checks OpenID users and their access tokens through LINQ to SQL. Each public method
 * opens its own fresh data context via GetNewInstance, queries the UserInfos, VUserInfos or
 * UserTokenInfos tables, and submits changes on that context before returning, so no state carries
 * between calls. The token methods share one rule: the USER_TOKEN_TIMEOUT app setting times 60 is
 * the largest gap allowed between a stored timestamp and a newer one. RequestToken creates or
 * refreshes a user's token row, AuthorizeToken checks a token and secret and then renews it or
 * marks it outdated, and GetToken returns only an open token that has not expired.
 */
using System;
using System.Linq;
using OpenAPI.Model.OpenID;
using OpenAPI.IDAL.OpenID;
using System.Configuration;
using OpenAPI.Model.Comm;
using Utility;

namespace OpenAPI.SQLServerDAL.OpenID
{
    public class UserDAL : OpenIDDataContext, IUser
    {
        /// <summary>
        /// If the named connection string is missing from configuration, the indexer returns null
        /// and construction throws.
        /// </summary>
        public UserDAL()
            : base(ConfigurationManager.ConnectionStrings["SQLConnString_OpenAPI"].ConnectionString)
        {
            // A CommandTimeout of zero lets queries run with no time limit.
            this.CommandTimeout = 0;
        }

        /// <summary>
        /// Every call returns a new context; the methods below query through it rather than through
        /// this instance.
        /// </summary>
        public static UserDAL GetNewInstance()
        {
            return new UserDAL();
        }

        public UserInfo Register(UserInfo user, out ErrorType error)
        {
            OpenIDDataContext myOpenID = UserDAL.GetNewInstance();
            UserInfo ret = null;

            error = null;

            // SingleOrDefault throws if more than one row shares the LOGIN_ID.
            ret = myOpenID.UserInfos.SingleOrDefault(u => u.LOGIN_ID == user.LOGIN_ID);
            if (ret == null)
            {
                // The caller's object is inserted and becomes the returned, tracked entity.
                myOpenID.UserInfos.InsertOnSubmit(user);
                myOpenID.SubmitChanges();
                error = null;
                ret = user;
            }
            else
            {
                // An existing login id yields null plus an error, and nothing is written.
                error = Error.NewError("", "该用户名已经存在");
                ret = null;
            }
            return ret;
        }



        public bool ValidateUser(string login_id, string login_pwd)
        {
            OpenIDDataContext myOpenID = UserDAL.GetNewInstance();
            bool ret = false;
            UserInfo checkUser = null;

            // All three conditions must hold, so a row whose STATUS is not 1 fails even with the
            // right password.
            checkUser = myOpenID.UserInfos.SingleOrDefault(u => u.LOGIN_ID == login_id
                                                             && u.LOGIN_PWD == login_pwd
                                                             && u.STATUS == 1);
            if (checkUser != null)
            {
                ret = true;
            }

            return ret;
        }

        public string GetUserIdByLoginId(String login_id)
        {
            OpenIDDataContext myOpenID = UserDAL.GetNewInstance();
            // Returns an empty string, not null, when no user matches.
            string ret = "";
            UserInfo retUser = null;

            retUser = myOpenID.UserInfos.SingleOrDefault(u => u.LOGIN_ID == login_id);
            if (retUser != null)
            {
                ret = retUser.USER_ID;
            }

            return ret;
        }



        public VUserInfo GetUserInfo(string user_id, string user_token)
        {
            OpenIDDataContext myOpenID = UserDAL.GetNewInstance();
            VUserInfo ret = null;

            // Both the id and the token must match in the view; otherwise the result is null.
            ret = myOpenID.VUserInfos.SingleOrDefault(vu => vu.USER_ID == user_id
                                                        && vu.USER_TOKEN == user_token);
            return ret;
        }

        #region Token
        public UserTokenInfo RequestToken(UserTokenInfo token, out ErrorType error)
        {
            OpenIDDataContext myOpenID = UserDAL.GetNewInstance();
            UserTokenInfo ret = null;
            long nTimeout;

            error = null;
            // This lookup sits outside the try, so its exceptions reach the caller instead of
            // becoming an error result.
            ret = myOpenID.UserTokenInfos.SingleOrDefault(t => t.USER_ID == token.USER_ID);

            try
            {
                if (ret == null)
                {
                    myOpenID.UserTokenInfos.InsertOnSubmit(token);
                    myOpenID.SubmitChanges();
                    error = null;
                    ret = token;
                }
                else
                {
                    // For example, a setting of 30 gives 1800; a stored timestamp of 1000 and an
                    // incoming 2900 differ by 1900, which is over 1800, so the token is replaced.
                    nTimeout = long.Parse(ConfigurationManager.AppSettings["USER_TOKEN_TIMEOUT"].ToString())* 60;

                    // With status 1 and no timeout, nothing is written and the stored token and
                    // secret are returned rather than the new ones.
                    if (ret.USER_TOKEN_STATUS == 1)
                    {
                        if (token.USER_TOKEN_TIMESTAMP - ret.USER_TOKEN_TIMESTAMP > nTimeout)
                        {
                            ret.USER_TOKEN = token.USER_TOKEN;
                            ret.USER_TOKEN_SECRET = token.USER_TOKEN_SECRET;
                            ret.USER_TOKEN_TIMESTAMP = token.USER_TOKEN_TIMESTAMP;
                            ret.USER_TOKEN_STATUS = 0;
                            myOpenID.SubmitChanges();
                            error = null;
                        }
                        else
                        {
                            error = null;
                        }
                    }
                    else
                    {
                        // For any other status, an expired row gets the new token, secret and
                        // timestamp.
                        if (token.USER_TOKEN_TIMESTAMP - ret.USER_TOKEN_TIMESTAMP > nTimeout)
                        {
                            ret.USER_TOKEN = token.USER_TOKEN;
                            ret.USER_TOKEN_SECRET = token.USER_TOKEN_SECRET;
                            ret.USER_TOKEN_TIMESTAMP = token.USER_TOKEN_TIMESTAMP;
                            ret.USER_TOKEN_STATUS = 0;
                            myOpenID.SubmitChanges();
                            error = null;
                        }
                        else // update timestemp
                        {
                            // Within the timeout, the stored token and secret are kept and only
                            // the timestamp and status change.
                            ret.USER_TOKEN_TIMESTAMP = token.USER_TOKEN_TIMESTAMP;
                            ret.USER_TOKEN_STATUS = 0;
                            myOpenID.SubmitChanges();
                            error = null;
                        }
                    }
                }
            }
            catch
            {
                // Any failure inside the try, including a missing or non-numeric timeout setting,
                // ends as null plus an error.
                ret = null;
                error = Error.NewError("", "生成令牌及密钥失败");
            }

            return ret;
        }

        public UserTokenInfo GetToken(string user_id, out ErrorType error)
        {
            OpenIDDataContext myOpenID = UserDAL.GetNewInstance();
            UserTokenInfo ret = null;
            long nTimeout;
            long nCurrentTimeStemp;

            error = null;
            // The cast to int? lets the enum compare against the nullable status column.
            ret = myOpenID.UserTokenInfos.SingleOrDefault(t => t.USER_ID == user_id
                                                            && t.USER_TOKEN_STATUS == (int?)UserTokenStatus.OPEN);

            if (ret != null)
            {
                //check token timeout
                nTimeout = long.Parse(ConfigurationManager.AppSettings["USER_TOKEN_TIMEOUT"].ToString()) * 60;
                // Expiry here is measured against the current time rather than a caller's
                // timestamp, and an expired token is not written back.
                nCurrentTimeStemp = StringHelper.GetTimeStemp();

                if ((nCurrentTimeStemp - ret.USER_TOKEN_TIMESTAMP) > nTimeout)
                {
                    ret = null;
                    error = Error.NewError("", "User Token Timeout");
                }
            }

            return ret;
        }

        public bool AuthorizeToken(UserTokenInfo token, out ErrorType error)
        {
            OpenIDDataContext myOpenID = UserDAL.GetNewInstance();
            bool ret = false;
            UserTokenInfo retToken = null;
            long nTimeout;

            error = null;
            // User id, token and secret must all match.
            retToken = myOpenID.UserTokenInfos.SingleOrDefault(t => t.USER_ID == token.USER_ID
                                                        && t.USER_TOKEN == token.USER_TOKEN
                                                        && t.USER_TOKEN_SECRET == token.USER_TOKEN_SECRET);

            if (retToken != null)
            {
                //check token timeout
                nTimeout=long.Parse(ConfigurationManager.AppSettings["USER_TOKEN_TIMEOUT"].ToString())* 60;

                // An expired token is marked OUTDATED and saved, so GetToken, which only reads
                // OPEN rows, stops returning it.
                if ((token.USER_TOKEN_TIMESTAMP - retToken.USER_TOKEN_TIMESTAMP) > nTimeout)
                {
                    retToken.USER_TOKEN_TIMESTAMP = token.USER_TOKEN_TIMESTAMP;
                    retToken.USER_TOKEN_STATUS = (int)UserTokenStatus.OUTDATED;
                    myOpenID.SubmitChanges();
                    ret = false;
                    error = Error.NewError("", "Invalid / expired Token");
                }
                else
                { 
                    // Each successful check moves the stored timestamp forward, so the token stays
                    // valid as long as no gap between uses exceeds the timeout.
                    retToken.USER_TOKEN_TIMESTAMP = token.USER_TOKEN_TIMESTAMP;
                    retToken.USER_TOKEN_STATUS = (int)UserTokenStatus.OPEN;
                    myOpenID.SubmitChanges();
                    ret = true;
                    error = null;
                }
            }
            else
            {
                ret = false;
                error = Error.NewError("", "验证令牌及密钥失败");
            }

            return ret;
        }

        public String GetTokenSecret(string user_id, string str_token)
        {
            OpenIDDataContext myOpenID = UserDAL.GetNewInstance();
            String ret = "";
            UserTokenInfo retToken = null;

            // Returns the secret for a matching user and token, or an empty string when none
            // matches.
            retToken = myOpenID.UserTokenInfos.SingleOrDefault(t => t.USER_ID == user_id
                                                         && t.USER_TOKEN == str_token);

            if (retToken != null)
            {
                ret = retToken.USER_TOKEN_SECRET;
            }

            return ret;
        }

        #endregion
    }
}
