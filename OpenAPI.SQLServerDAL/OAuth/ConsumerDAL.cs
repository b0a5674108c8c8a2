/*
 * Stores and checks OAuth consumers, the one token row each consumer holds, consumer levels, and
 * the API method names each level may call. It works through a LINQ to SQL data context built from
 * the SQLConnString_OpenAPI connection string. Most methods open a fresh context via
 * GetNewInstance, look a row up with SingleOrDefault, edit the tracked entity and call
 * SubmitChanges. The two deletes and the method-list save wrap this in an explicit transaction.
 * Token rows move through RequestToken (issue or refresh), AuthorizeToken (status 0 to 1 within
 * the request window), ExchangeAccessToken (new token and secret for a status 1 row) and
 * ChkOAuthToken (expiry check). Timeouts are read from AppSettings in minutes and compared in
 * seconds against Unix-style timestamps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using OpenAPI.Model.OAuth;
using OpenAPI.Model.Comm;
using OpenAPI.IDAL.OAuth;
using System.Data.SqlClient;
using System.Data.Common;
using Utility;

namespace OpenAPI.SQLServerDAL.OAuth
{
    /// <summary>
    /// The class is itself a data context, but each method below queries a separate instance from
    /// GetNewInstance, never the tables of the instance it is called on.
    /// </summary>
    public class ConsumerDAL : OAuthDataContext, IConsumer
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ConsumerDAL()
            : base(ConfigurationManager.ConnectionStrings["SQLConnString_OpenAPI"].ConnectionString)
        {
            // A CommandTimeout of 0 lets every command sent by this context run with no time
            // limit.
            base.CommandTimeout = 0;
        }

        /// <summary>
        /// 获取数据上下文实例
        /// </summary>
        /// <returns></returns>
        public static ConsumerDAL GetNewInstance()
        {
            // Every call builds a new context with its own connection and change tracker, so
            // entities loaded in one method are never tracked by another.
            return new ConsumerDAL();
        }

        #region 应用方接口
        /// <summary>
        /// 应用方注册
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool ConsumerRegister(ConsumerInfo info, out ErrorType error)
        {
            using (OAuthDataContext odc = GetNewInstance())
            {
                bool ack = false;
                error = null;
                // Registration is refused only on a clashing CONSUMER_NAME; the incoming key and
                // secret are not looked up before the insert.
                var consumerTemp = odc.ConsumerInfos.SingleOrDefault(c => c.CONSUMER_NAME == info.CONSUMER_NAME);
                if (consumerTemp == null)
                {
                    try
                    {
                        odc.ConsumerInfos.InsertOnSubmit(info);
                        // Only a SqlException from the insert is turned into an error, with its
                        // ErrorCode as the code text and its Message as the message; ack stays
                        // true only when SubmitChanges returned normally.
                        odc.SubmitChanges();
                        ack = true;
                        error = null;
                    }
                    catch (SqlException se)
                    {
                        ack = false;
                        error = Error.NewError(se.ErrorCode.ToString(), se.Message);
                    }
                }
                else
                {
                    ack = false;
                    // A name clash returns false with an empty error code, and nothing is written.
                    error = Error.NewError("", "存在同名消费方");
                }
                return ack;
            }
        }

        /// <summary>
        /// 获取消费方信息
        /// </summary>
        /// <returns></returns>
        public ConsumerInfo GetConsumer(string oauth_consumer_key, string oauth_consumer_secret)
        {
            using (OAuthDataContext odc = GetNewInstance())
            {
                // Key and secret must both match, so a wrong secret returns null exactly as an
                // unknown key does.
                return odc.ConsumerInfos.SingleOrDefault(c => c.OAUTH_CONSUMER_KEY == oauth_consumer_key && c.OAUTH_CONSUMER_SECRET == oauth_consumer_secret);
            }
        }
             /// <summary>
        /// 获取消费方信息
        /// </summary>
        /// <returns></returns>
        public IList<ConsumerInfo> GetConsumers()
        {
            using (OAuthDataContext odc = GetNewInstance())
            {
                // ToList runs the query while the context is still open, so the full list is
                // loaded before the using block disposes it.
                return odc.ConsumerInfos.Select(c=>c).ToList();
            }
        }

        /// <summary>
        /// 修改应用方
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool ConsumerModify(ConsumerInfo info, out ErrorType error)
        {
            using (OAuthDataContext odc = GetNewInstance())
            {
                bool ack = false;
                error = null;
                // The row is found by key and secret, which are never changed here. Only the five
                // fields below are copied from info, and CONSUMER_NAME is taken as given with no
                // name lookup like the one in ConsumerRegister.
                var consumerTemp = odc.ConsumerInfos.SingleOrDefault(c => c.OAUTH_CONSUMER_KEY == info.OAUTH_CONSUMER_KEY && c.OAUTH_CONSUMER_SECRET == info.OAUTH_CONSUMER_SECRET);
                if (consumerTemp != null)
                {
                    try
                    {
                        consumerTemp.CONSUMER_REQUEST_URL = info.CONSUMER_REQUEST_URL;
                        consumerTemp.CONSUMER_CALLBACK_URL = info.CONSUMER_CALLBACK_URL;
                        consumerTemp.CONSUMER_NAME = info.CONSUMER_NAME;
                        consumerTemp.CONSUMER_LEVEL = info.CONSUMER_LEVEL;
                        consumerTemp.CONSUMER_EMAIL = info.CONSUMER_EMAIL;

                        // Only the columns that actually changed on the tracked row are sent in
                        // the update.
                        odc.SubmitChanges();
                        ack = true;
                        error = null;
                    }
                    catch (SqlException se)
                    {
                        ack = false;
                        error = Error.NewError(se.ErrorCode.ToString(), se.Message);
                    }
                }
                else
                {
                    ack = false;
                    // A key and secret pair with no row gives false and a not-found error, with no
                    // write.
                    error = Error.NewError("", "不存在此消费方");
                }
                return ack;
            }
        }

        /// <summary>
        /// 删除应用方
        /// </summary>
        /// <returns></returns>
        public bool DeleteConsumer(string oauth_consumer_key, string oauth_consumer_secret, out ErrorType error)
        {
            using (OAuthDataContext odc = GetNewInstance())
            {
                bool ack = false;
                error = null;
                var consumerTemp = odc.ConsumerInfos.SingleOrDefault(c => c.OAUTH_CONSUMER_KEY == oauth_consumer_key && c.OAUTH_CONSUMER_SECRET == oauth_consumer_secret);
                if (consumerTemp != null)
                {
                    // The connection is opened and a transaction is set on the context so that the
                    // token delete and the consumer delete commit or roll back together, since
                    // SubmitChanges then runs inside this transaction.
                    System.Data.Common.DbTransaction trans = null;
                    odc.Connection.Open();
                    trans = odc.Connection.BeginTransaction();
                    odc.Transaction = trans;

                    try
                    {
                        // The token is looked up by consumer key alone, relying on the
                        // one-row-per-consumer rule that RequestToken keeps; a consumer with no
                        // token row is still deleted.
                        var tokenTemp = odc.AuthorizeTokenInfos.SingleOrDefault(t => t.OAUTH_CONSUMER_KEY == oauth_consumer_key);
                        if (tokenTemp != null)
                        {
                            odc.AuthorizeTokenInfos.DeleteOnSubmit(tokenTemp);
                        }
                        odc.ConsumerInfos.DeleteOnSubmit(consumerTemp);
                        odc.SubmitChanges();
                        ack = true;
                        error = null;
                    }
                    catch (SqlException se)
                    {
                        ack = false;
                        error = Error.NewError(se.ErrorCode.ToString(), se.Message);
                    }

                    // Commit or rollback is chosen by ack, which is true only when SubmitChanges
                    // finished without a SqlException.
                    if (ack)
                    {
                        odc.Transaction.Commit();
                    }
                    else
                    {
                        odc.Transaction.Rollback();
                    }

                    // The connection is closed by hand because it was opened by hand above.
                    odc.Connection.Close();
                }
                else
                {
                    ack = false;
                    error = Error.NewError("", "不存在此消费方");
                }
                return ack;
            }
        }

        #endregion

        #region OAuth接口

        /// <summary>
        /// 获取应用方密钥
        /// </summary>
        /// <param name="oauth_consumer_key"></param>
        /// <returns></returns>
        public string GetOAuthConsumerSecret(string oauth_consumer_key, out ErrorType error)
        {
            // error starts as the invalid-key error and is cleared only when a row is found. An
            // unknown key returns an empty string together with that error.
            error = Error.INVALID_CONSUMER_KEY;
            string consumerKey = "";            
            using (OAuthDataContext odc = GetNewInstance())
            {
                var consumerTemp = odc.ConsumerInfos.SingleOrDefault(c => c.OAUTH_CONSUMER_KEY == oauth_consumer_key);
                if (consumerTemp != null)
                {
                    consumerKey = consumerTemp.OAUTH_CONSUMER_SECRET;
                    error = null;
                }
                return consumerKey;
            }
        }

        /// <summary>
        /// 获取认证令牌密钥
        /// </summary>
        /// <param name="oauth_token"></param>
        /// <returns></returns>
        public string GetOAuthTokenSecret(string oauth_consumer_key, string oauth_token, out ErrorType error)
        {
            // This matches on consumer key and token together and returns the stored secret
            // whatever the token's status or timestamps are. No match returns an empty string with
            // the expired-token error.
            error = Error.INVALID_EXPIRED_TOKEN;
            string tokenKey = "";
            using (OAuthDataContext odc = GetNewInstance())
            {
                var tokenInfo = odc.AuthorizeTokenInfos.SingleOrDefault(t => t.OAUTH_CONSUMER_KEY == oauth_consumer_key && t.OAUTH_TOKEN == oauth_token);
                if (tokenInfo != null)
                {
                    tokenKey = tokenInfo.OAUTH_TOKEN_SECRET;
                    error = null;
                }
                return tokenKey;
            }
        }

        /// <summary>
        /// 检验是否有效的认证令牌
        /// </summary>
        /// <param name="oauth_token"></param>
        /// <returns></returns>
        public bool ChkOAuthToken(string oauth_consumer_key, string oauth_token)
        {
            bool ack = false;
            using (OAuthDataContext odc = GetNewInstance())
            {
                // No matching row for this consumer and token pair means the check fails.
                var tokenInfo = odc.AuthorizeTokenInfos.SingleOrDefault(t => t.OAUTH_CONSUMER_KEY == oauth_consumer_key && t.OAUTH_TOKEN == oauth_token);
                if (tokenInfo == null)
                {
                    ack = false;
                }
                else 
                {
                    // Only status 0 is refused here; any other status goes on to the time check.
                    if (tokenInfo.OAUTH_TOKEN_STATUS == 0)
                    {
                        ack = false;
                    }
                    else
                    {
                        // AUTHORIZE_TOKEN_TIMEOUT is in minutes, and multiplying by 60 gives
                        // seconds to compare with GetTimeStemp. For example, 30 gives 1800: a
                        // token authorized at 1000 checked at 2900 has 1900 > 1800 and is expired,
                        // while one checked at 2800 has exactly 1800 and still passes.
                        long timeout = long.Parse(ConfigurationManager.AppSettings["AUTHORIZE_TOKEN_TIMEOUT"].ToString()) * 60;
                        if (GetTimeStemp() - tokenInfo.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP > timeout)
                        {
                            ack = false;
                            //置失效
                            tokenInfo.OAUTH_TOKEN_STATUS = 0;
                            // The expired row is written back as status 0 with authorize timestamp
                            // 0, so later checks fail at the status test without reaching the
                            // clock until the row is authorized again.
                            tokenInfo.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP = 0;
                            odc.SubmitChanges();
                        }
                        else
                        {
                            ack = true;                            
                        }
                    }
                }
                return ack;
            }
        }

        /// <summary>
        /// 获取时间戳
        /// </summary>
        /// <returns></returns>
        private long GetTimeStemp()
        {
            // Seconds since 1970-01-01 UTC, the basis of the request timestamps stored with the
            // token.
            return (long)(DateTime.UtcNow - Convert.ToDateTime("1970-01-01")).TotalSeconds; 
        }

        /// <summary>
        /// 请求认证
        /// </summary>
        /// <param name="oauth_consumer_key"></param>
        /// <returns></returns>
        public AuthorizeTokenInfo RequestToken(string oauth_consumer_key, AuthorizeTokenInfo newToken, out ErrorType error)
        {
            // error defaults to the invalid key/secret error and every branch sets it. Each path
            // that returns null carries a non-null error, and each path that returns a token sets
            // error to null.
            error = Error.INVALID_CONSUMER_KEY_SECRET;
            using (OAuthDataContext odc = GetNewInstance())
            {
                AuthorizeTokenInfo token = null;
                // The consumer is found by key only; the secret is not checked in this method.
                var consumerInfo = odc.ConsumerInfos.SingleOrDefault(c => c.OAUTH_CONSUMER_KEY == oauth_consumer_key);                
                if (consumerInfo != null)
                {
                    // SingleOrDefault throws if more than one token row has this consumer key, so
                    // each consumer holds at most one token row, which the branches below update in
                    // place.
                    token = odc.AuthorizeTokenInfos.SingleOrDefault(t => t.OAUTH_CONSUMER_KEY == oauth_consumer_key);                    
                    try
                    {
                        if (token != null)
                        {
                            // Both timeouts are read in minutes and converted to seconds. A
                            // missing or non-numeric setting throws here, and the catch below
                            // turns that into a null token.
                            long requestTimeout = long.Parse(ConfigurationManager.AppSettings["REQUEST_TOKEN_TIMEOUT"].ToString()) * 60;
                            long authorizeTimeout = long.Parse(ConfigurationManager.AppSettings["AUTHORIZE_TOKEN_TIMEOUT"].ToString()) * 60;
                            // For an authorized row, the reference point is the stored authorize
                            // time. With AUTHORIZE_TOKEN_TIMEOUT 30 (1800 s) and a stored
                            // authorize time of 10000, a request at 12000 (2000 > 1800) replaces
                            // every field except the consumer key with newToken's values. A
                            // request at 11000 keeps the row as it is.
                            if (token.OAUTH_TOKEN_STATUS == 1)
                            {
                                if (newToken.OAUTH_TOKEN_REQUEST_TIMESTAMP - token.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP > authorizeTimeout)
                                {
                                    token.OAUTH_TOKEN = newToken.OAUTH_TOKEN;
                                    token.OAUTH_TOKEN_SECRET = newToken.OAUTH_TOKEN_SECRET;
                                    token.OAUTH_TOKEN_STATUS = newToken.OAUTH_TOKEN_STATUS;
                                    token.OAUTH_TOKEN_REQUEST_TIMESTAMP = newToken.OAUTH_TOKEN_REQUEST_TIMESTAMP;
                                    token.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP = newToken.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP;
                                    token.OAUTH_NONCE = newToken.OAUTH_NONCE;
                                    odc.SubmitChanges();
                                    error = null;
                                }
                                else
                                {
                                    // Still inside the authorize window, nothing is saved and the
                                    // stored authorized token is returned. The caller therefore
                                    // gets the existing token and secret, not the ones in
                                    // newToken.
                                    error = null;
                                }
                            }
                            else
                            {
                                // A request timestamp older than the stored one is stale or
                                // replayed: it is refused and the stored token is kept.
                                if (newToken.OAUTH_TOKEN_REQUEST_TIMESTAMP < token.OAUTH_TOKEN_REQUEST_TIMESTAMP)
                                {
                                    token = null;
                                    error = Error.INVALID_USED_NONCE;
                                }
                                else if (newToken.OAUTH_TOKEN_REQUEST_TIMESTAMP - token.OAUTH_TOKEN_REQUEST_TIMESTAMP > requestTimeout)
                                {
                                    token.OAUTH_CONSUMER_KEY = newToken.OAUTH_CONSUMER_KEY;
                                    token.OAUTH_TOKEN = newToken.OAUTH_TOKEN;
                                    token.OAUTH_TOKEN_SECRET = newToken.OAUTH_TOKEN_SECRET;
                                    token.OAUTH_TOKEN_STATUS = newToken.OAUTH_TOKEN_STATUS;
                                    token.OAUTH_TOKEN_REQUEST_TIMESTAMP = newToken.OAUTH_TOKEN_REQUEST_TIMESTAMP;
                                    token.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP = newToken.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP;
                                    token.OAUTH_NONCE = newToken.OAUTH_NONCE;
                                    odc.SubmitChanges();
                                    error = null;
                                }
                                else//只是改变审核时间戳
                                {
                                    // Inside the request window, the stored token, secret and
                                    // request timestamp stay. The window therefore keeps counting
                                    // from the first request, while status, authorize timestamp
                                    // and nonce are taken from newToken.
                                    token.OAUTH_TOKEN_STATUS = newToken.OAUTH_TOKEN_STATUS;
                                    token.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP = newToken.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP;
                                    token.OAUTH_NONCE = newToken.OAUTH_NONCE;
                                    odc.SubmitChanges();
                                    error = null;
                                }
                            }                            
                        }
                        else
                        {
                            // This is the first request for the consumer. The new row takes its
                            // consumer key from newToken, not from the oauth_consumer_key
                            // parameter used for the lookup.
                            token = new AuthorizeTokenInfo();
                            token.OAUTH_CONSUMER_KEY = newToken.OAUTH_CONSUMER_KEY;
                            token.OAUTH_TOKEN = newToken.OAUTH_TOKEN;
                            token.OAUTH_TOKEN_SECRET = newToken.OAUTH_TOKEN_SECRET;
                            token.OAUTH_TOKEN_STATUS = newToken.OAUTH_TOKEN_STATUS;
                            token.OAUTH_TOKEN_REQUEST_TIMESTAMP = newToken.OAUTH_TOKEN_REQUEST_TIMESTAMP;
                            token.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP = newToken.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP;
                            token.OAUTH_NONCE = newToken.OAUTH_NONCE;
                            odc.AuthorizeTokenInfos.InsertOnSubmit(token);
                            odc.SubmitChanges();
                            error = null;
                        }                                  
                    }
                    catch
                    {
                        // Any exception in the block, not only a SqlException, gives a null token
                        // and a generic failure error.
                        token = null;
                        error = Error.NewError("", "生成令牌及密钥失败");
                    }
                }
                else
                {
                    token = null;
                    error = Error.INVALID_CONSUMER_KEY_SECRET;
                }
                return token;
            }
        }

        /// <summary>
        /// 认证
        /// </summary>
        /// <param name="authToken"></param>
        /// <returns></returns>
        public AuthorizeTokenInfo AuthorizeToken(AuthorizeTokenInfo authToken, out ErrorType error)
        {
            // The row must match consumer key, token and secret together. With no match the try
            // block does nothing, and null is returned with the default expired-token error.
            error = Error.INVALID_EXPIRED_TOKEN;
            using (OAuthDataContext odc = GetNewInstance())
            {
                AuthorizeTokenInfo token = null;
                token = odc.AuthorizeTokenInfos.SingleOrDefault(t => t.OAUTH_CONSUMER_KEY == authToken.OAUTH_CONSUMER_KEY && t.OAUTH_TOKEN == authToken.OAUTH_TOKEN && t.OAUTH_TOKEN_SECRET == authToken.OAUTH_TOKEN_SECRET);
                try
                {
                    if (token != null)
                    {
                        long requestTimeout = long.Parse(ConfigurationManager.AppSettings["REQUEST_TOKEN_TIMEOUT"].ToString()) * 60;
                        long authorizeTimeout = long.Parse(ConfigurationManager.AppSettings["AUTHORIZE_TOKEN_TIMEOUT"].ToString()) * 60;
                        // For an authorized row, the caller's authorize time is compared with the
                        // stored one. With 1800 s allowed and 5000 stored, a call at 6000
                        // refreshes the stored time to 6000, sliding the window forward. A later
                        // call at 8000 (2000 > 1800) sets status 0 and returns null.
                        if (token.OAUTH_TOKEN_STATUS == 1)
                        {
                            if (authToken.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP - token.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP > authorizeTimeout)
                            {
                                token.OAUTH_TOKEN_STATUS = 0;
                                token.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP = authToken.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP;
                                token.OAUTH_NONCE = authToken.OAUTH_NONCE;
                                odc.SubmitChanges();
                                token = null;
                                error = Error.INVALID_EXPIRED_TOKEN;
                            }
                            else
                            {
                                token.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP = authToken.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP;
                                token.OAUTH_NONCE = authToken.OAUTH_NONCE;
                                odc.SubmitChanges();
                            }
                        }
                        else
                        {
                            // For a row that is not authorized, the authorize time must be
                            // strictly later than the request time and at most
                            // REQUEST_TOKEN_TIMEOUT later. With 300 s allowed and a request at
                            // 1000, authorizing at 1200 sets status 1, while authorizing at 1400,
                            // or at 1000 itself, returns null.
                            if (token.OAUTH_TOKEN_REQUEST_TIMESTAMP < authToken.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP)
                            {
                                if (authToken.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP - token.OAUTH_TOKEN_REQUEST_TIMESTAMP > requestTimeout)
                                {
                                    // An expired request is not written back, so the row keeps
                                    // status 0 and its old request time.
                                    token = null;
                                    error = Error.INVALID_EXPIRED_TOKEN;
                                }
                                else
                                {
                                    token.OAUTH_TOKEN_STATUS = 1;
                                    token.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP = authToken.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP;
                                    token.OAUTH_NONCE = authToken.OAUTH_NONCE;
                                    odc.SubmitChanges();
                                    error = null;
                                }
                            }
                            else
                            {
                                token = null;
                                error = Error.INVALID_EXPIRED_TOKEN;
                            }
                        }
                    }                    
                }
                catch
                {
                    // Any exception, including a failure to read the timeout settings, returns
                    // null with a generic failure error.
                    token = null;
                    error = Error.NewError("", "验证令牌及密钥失败");
                }
                return token;
            }
        }


        /// <summary>
        /// 换取长效访问令牌
        /// </summary>
        /// <param name="oauth_token"></param>
        /// <param name="oauth_token_secret"></param>
        public AuthorizeTokenInfo ExchangeAccessToken(string oauth_token, string oauth_token_secret)
        {
            AuthorizeTokenInfo token = null;
            using (OAuthDataContext odc = GetNewInstance())
            {
                // Only an authorized token (status 1) is swapped; it keeps status 1 under a new
                // token and secret, authorized from now.
                token = odc.AuthorizeTokenInfos.SingleOrDefault(t => t.OAUTH_TOKEN == oauth_token && t.OAUTH_TOKEN_SECRET == oauth_token_secret && t.OAUTH_TOKEN_STATUS == 1);
                if (token != null)
                {
                    // The new token and secret come from StringHelper applied to fresh GUID
                    // strings, so the old pair stops matching every lookup in this class.
                    token.OAUTH_TOKEN = StringHelper.GetMd5String(StringHelper.GetGuidString());
                    token.OAUTH_TOKEN_SECRET = StringHelper.GetMd5String(StringHelper.GetGuidString());
                    // The authorize time is set to the server's clock, which restarts the
                    // ChkOAuthToken window from the moment of the exchange.
                    token.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP = GetTimeStemp();
                    odc.SubmitChanges();
                }
            }
            // The result is null when no status 1 row matches the pair. Otherwise it is the entity
            // carrying the new token and secret after the context has been disposed.
            return token;
        }
        #endregion

        /// <summary>
        /// 插入消费方级别
        /// </summary>
        /// <param name="level"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public bool InsertConsumerLevel(ConsumerLevelInfo level, out ErrorType error)
        {
            bool ack = false;
            error = null;
            using (OAuthDataContext odc = GetNewInstance())
            {
                // Level codes are kept unique by this lookup before the insert. Exceptions from
                // SubmitChanges are not caught in this method and reach the caller.
                var leveltemp= odc.ConsumerLevelInfos.SingleOrDefault(l => l.CONSUMER_LEVEL == level.CONSUMER_LEVEL);
                if (leveltemp == null)
                {
                    odc.ConsumerLevelInfos.InsertOnSubmit(level);
                    odc.SubmitChanges();
                    ack = true;
                    error = null;
                }
                else
                {
                    ack = false;
                    error = Error.NewError("", "已存在此编号的级别");
                }
            }
            return ack;
        }

        /// <summary>
        /// 修改消费方级别
        /// </summary>
        /// <param name="level"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public bool UpdateConsumerLevel(ConsumerLevelInfo level, out ErrorType error)
        {
            bool ack = false;
            error = null;
            using (OAuthDataContext odc = GetNewInstance())
            {
                // The level code is the lookup key and is never changed; only the name and
                // description are updated.
                var leveltemp = odc.ConsumerLevelInfos.SingleOrDefault(l => l.CONSUMER_LEVEL == level.CONSUMER_LEVEL);
                if (leveltemp != null)
                {
                    leveltemp.CONSUMER_LEVEL_NAME = level.CONSUMER_LEVEL_NAME;
                    leveltemp.CONSUMER_LEVEL_DESC = level.CONSUMER_LEVEL_DESC;
                    odc.SubmitChanges();
                    ack = true;
                    error = null;
                }
                else
                {
                    ack = false;
                    error = Error.NewError("", "不存在此编号的级别");
                }
            }
            return ack;
        }

        /// <summary>
        /// 删除访问级别
        /// </summary>
        /// <param name="consumer_level"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public bool DeleteConsumerLevel(string consumer_level, out ErrorType error)
        {            
            bool ack = false;
            error = null;
            using (OAuthDataContext odc = GetNewInstance())
            {                                
                var leveltemp = odc.ConsumerLevelInfos.SingleOrDefault(l => l.CONSUMER_LEVEL == consumer_level);
                if (leveltemp != null)
                {
                    // A transaction makes the deletion of the level row and of every method grant
                    // for that level one unit.
                    System.Data.Common.DbTransaction trans = null;
                    odc.Connection.Open();
                    trans = odc.Connection.BeginTransaction();
                    odc.Transaction = trans;

                    try
                    {                        
                        odc.ConsumerLevelInfos.DeleteOnSubmit(leveltemp);
                        // ToList loads the grant rows so they can be marked for deletion in the
                        // same SubmitChanges as the level.
                        var deleteMethodInLevels = odc.MethodInLevelInfos.Where(m => m.CONSUMER_LEVEL == consumer_level).ToList();
                        odc.MethodInLevelInfos.DeleteAllOnSubmit(deleteMethodInLevels);
                        odc.SubmitChanges();
                        ack = true;
                        error = null;
                    }
                    catch (SqlException se)
                    {
                        ack = false;
                        // This error uses SqlException.Number with a fixed message, while the
                        // consumer methods use ErrorCode and the exception's own message.
                        error = Error.NewError(se.Number.ToString(), "数据库操作时报错");
                    }

                    if (ack)
                    {
                        odc.Transaction.Commit();
                    }
                    else
                    {
                        odc.Transaction.Rollback();
                    }

                    // The connection was opened by hand for the transaction, so it is closed here
                    // after the commit or rollback.
                    odc.Connection.Close();
                }
                else
                {
                    ack = false;
                    error = Error.NewError("", "不存在此编号的级别");
                }
            }
            return ack;
        }

        /// <summary>
        /// 获取访问级别集合
        /// </summary>
        /// <returns></returns>
        public IList<ConsumerLevelInfo> GetConsumerLevels()
        {
            using (OAuthDataContext odc = GetNewInstance())
            {
                // ToList loads every level before the context is disposed.
                return odc.ConsumerLevelInfos.Select(l => l).ToList();
            }
        }
        /// <summary>
        /// 通过级别编号获取获取访问信息
        /// </summary>
        /// <returns></returns>
        public ConsumerLevelInfo GetConsumerLevel(string consumer_level)
        {
            using (OAuthDataContext odc = GetNewInstance())
            {
                // The result is null when no level has this code.
                return odc.ConsumerLevelInfos.SingleOrDefault(l => l.CONSUMER_LEVEL == consumer_level);
            }
        }

        /// <summary>
        /// Returns true only when the consumer key exists and a grant row pairs that consumer's
        /// CONSUMER_LEVEL with exactly this method name. An unknown key and an ungranted method
        /// both give false.
        /// </summary>
        public bool ContainsMethodInConsumerLevel(string oauth_consumer_key, string method_name)
        {
            bool ack = false;
            using (OAuthDataContext odc = GetNewInstance())
            {
                var consumer = odc.ConsumerInfos.SingleOrDefault(c => c.OAUTH_CONSUMER_KEY == oauth_consumer_key);
                if (consumer != null)
                {
                    var methodLvl = odc.MethodInLevelInfos.SingleOrDefault(m => m.API_METHOD == method_name && m.CONSUMER_LEVEL == consumer.CONSUMER_LEVEL);
                    if (methodLvl != null)
                    {
                        ack = true;
                    }
                }
            }
            return ack;
        }

        #region 设置可以访问的方法
        public IList<MethodInLevelInfo> GetMethodsInConsumerLevel(string consumer_level)
        {
            OAuthDataContext db = GetNewInstance();
            // ToList loads the grants for the level at once; a level with no grants gives an empty
            // list.
            IList<MethodInLevelInfo> lst = (from m in db.MethodInLevelInfos where m.CONSUMER_LEVEL == consumer_level select m).ToList();
            return lst;
        }

        /// <summary>
        /// Replaces a level's whole grant set in one transaction. Every existing row for the level
        /// is deleted and one row per array entry is inserted, so any failure rolls back and leaves
        /// the old set in place.
        /// </summary>
        public bool SaveMethodsToConsumerLevel(string consumer_level, string[] arr_method, out ErrorType error)
        {
            bool ret = false;
            error = null;
            OAuthDataContext db = GetNewInstance();
            DbTransaction trans = null;
            db.Connection.Open();
            trans = db.Connection.BeginTransaction();
            db.Transaction = trans;
            try
            {
                IList<MethodInLevelInfo> lst_del = (from m in db.MethodInLevelInfos where m.CONSUMER_LEVEL == consumer_level select m).ToList();
                db.MethodInLevelInfos.DeleteAllOnSubmit(lst_del);

                IList<MethodInLevelInfo> lst_new = new List<MethodInLevelInfo>();
                // An empty array leaves the level with no grants. A null array throws in foreach,
                // which is caught, rolled back and reported as a database error. Repeated names
                // become repeated rows unless the database refuses them.
                foreach(string m in arr_method) {
                    MethodInLevelInfo mi = new MethodInLevelInfo();
                    mi.CONSUMER_LEVEL = consumer_level;
                    mi.API_METHOD = m;
                    lst_new.Add(mi);
                }
                db.MethodInLevelInfos.InsertAllOnSubmit(lst_new);
                db.SubmitChanges();
                ret = true;
                error = null;
            }
            catch
            {
                ret = false;
                error = Error.NewError("", "Database Error");
            }
            // ret is true only when SubmitChanges completed, so commit and rollback follow
            // directly from whether the try block finished.
            if (ret) db.Transaction.Commit();
            else db.Transaction.Rollback();
            db.Connection.Close();
            return ret;
        }

        #endregion
    }
}
