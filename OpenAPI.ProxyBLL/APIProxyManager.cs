/*
 * Routes client requests by method name to one of five OAuth or OpenID handlers and returns each
 * handler's outcome as a small XML document in a string. ExecuteAPIMethod normalises the method
 * name. Each handler reads its inputs from the unsigned and signed argument lists through
 * GetArgumentValue, calls ConsumerManager or UserManager, and fills a ResultInfo with a flag, a
 * code, a description and a one-item data list. Every handler then writes the same rsp envelope,
 * and the data element holds token or user elements only on success. The class has no fields, so
 * calls share no state and may arrive in any order.
 */
using System;
using System.Text;
using System.Collections;
using System.Security;
using System.Security.Cryptography;

using OpenAPI.Model.Comm;
using OpenAPI.Model.OAuth;
using OpenAPI.Model.OpenID;
using OpenAPI.BLL.OAuth;
using OpenAPI.BLL.OpenID;
using OpenAPI.IDAL;

using Utility;

namespace OpenAPI.ProxyBLL
{
    /// <summary>
    /// Stateless implementation of IAPIProxy: one instance can serve any number of requests because
    /// every handler builds its own StringBuilder and ResultInfo.
    /// </summary>
    public class APIProxyManager : IAPIProxy
    {
        /// <summary>
        /// OpenAPI 前端代理接口
        /// 即 OpenAPI 和 IOS/Android 等终端沟通的接口
        /// </summary>
        /// <param name="method">API信息</param>
        /// <param name="unSignArgumets">非签后信息</param>
        /// <param name="signArgumets">签名信息</param>
        public string ExecuteAPIMethod(
            string method,
            ArrayList unSignArgumets,
            ArrayList signArgumets)
        {
            // Stays empty when no case matches, so an unknown method name returns an empty string
            // rather than an XML error envelope.
            StringBuilder strMsg = new StringBuilder();
            // Matching ignores case and surrounding spaces, so " OpenAPI.OAuth.RequestToken "
            // selects the first case. The raw, unnormalised method string is what the handlers
            // echo back in the rsp method attribute.
            switch (method.ToLower().Trim())
            {
                case "openapi.oauth.requesttoken":
                    {
                        strMsg = OpenAPI_OAuth_RequestToken(method, unSignArgumets, signArgumets);
                        break;
                    }
                case "openapi.oauth.authorizetoken":
                    {
                        strMsg = OpenAPI_OAuth_AuthorizeToken(method, unSignArgumets, signArgumets);
                        break;
                    }
                case "openapi.oauth.exchangeaccesstoken":
                    {
                        strMsg = OpenAPI_OAuth_ExchangeAccessToken(method, unSignArgumets, signArgumets);
                        break;
                    }
                case "openapi.openid.sso.getusertoken":
                    {
                        strMsg = OpenAPI_OpenID_SSO_GetUserToken(method, unSignArgumets, signArgumets);
                        break;
                    }
                case "openapi.openid.sso.getuserinfo":
                    {
                        strMsg = OpenAPI_OpenID_SSO_GetUserInfo(method, unSignArgumets, signArgumets);
                        break;
                    }
            }
            return strMsg.ToString();
        }

        #region ArgumentInfo

        /// <summary>
        /// Linear search that compares names case-insensitively and returns the value of the first
        /// match, so with duplicate names a later entry is ignored. The foreach casts each element
        /// to ArgumentInfo, so the lists must hold only that type.
        /// </summary>
        private string GetArgumentValue(ArrayList arguments, string name)
        {
            // An empty string, not null, signals that the argument was absent. Callers that parse
            // the value will therefore fail on a missing argument instead of seeing null.
            string argValue = "";

            foreach (ArgumentInfo tempArg in arguments)
            {
                if (tempArg.Name.ToLower() == name.ToLower())
                {
                    argValue = tempArg.Value;
                    break;
                }
            }

            return argValue;
        }

        /// <summary>
        /// Builds a 32-character lowercase hex string from 16 bytes of cryptographic randomness.
        /// Each byte becomes two digits, for example 10 becomes "0a" and 255 becomes "ff", so the
        /// length is always bytes.Length * 2.
        /// </summary>
        private static string CreateRandomHexString()
        {
            byte[] bytes = new byte[16];
            // The provider is disposed right after filling the buffer because only one batch of
            // bytes is needed per call.
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }
            StringBuilder hex = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                hex.Append(b.ToString("x2"));
            }
            return hex.ToString();
        }

        #endregion

        #region OAuth API 接口部分

        /// <summary>
        /// Issues a new request token: it builds a pending token record from the consumer key and
        /// the signed timestamp and nonce, and reports the token and secret that ConsumerManager
        /// returns.
        /// </summary>
        private StringBuilder OpenAPI_OAuth_RequestToken(
            string method,
            ArrayList unSignArgumets,
            ArrayList signArgumets
            )
        {
            StringBuilder strMsg = new StringBuilder();

            ResultInfo resultInfo = new ResultInfo();
            ErrorType error = null;

            // The consumer key comes from the unsigned list, while the timestamp and nonce come
            // from the signed list. A maintainer moving an argument between lists must update
            // these lookups to match.
            string consumerKey = GetArgumentValue(unSignArgumets, "oauth_consumer_key");
            // If oauth_timestamp is absent, the lookup yields "" and long.Parse throws
            // FormatException, so the request never reaches ConsumerManager.
            long requestTimestamp = long.Parse(GetArgumentValue(signArgumets, "oauth_timestamp"));
            string nonce = GetArgumentValue(signArgumets, "oauth_nonce");

            AuthorizeTokenInfo authorizeToken = new AuthorizeTokenInfo();
            authorizeToken.OAUTH_CONSUMER_KEY = consumerKey;
            // The token is the MD5 text of a fresh GUID string, produced by StringHelper, so each
            // request gets a new value.
            authorizeToken.OAUTH_TOKEN = StringHelper.GetMd5String(StringHelper.GetGuidString());
            authorizeToken.OAUTH_TOKEN_SECRET = CreateRandomHexString();
            // A status of 0 and an authorize timestamp of 0 mark a token that has been requested
            // but not yet authorized. AuthorizeToken later fills the authorize timestamp.
            authorizeToken.OAUTH_TOKEN_STATUS = 0;
            authorizeToken.OAUTH_TOKEN_REQUEST_TIMESTAMP = requestTimestamp;
            authorizeToken.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP = 0;
            authorizeToken.OAUTH_NONCE = nonce;

            // The token written to the response is the one ConsumerManager returns, not the local
            // authorizeToken, so any change it makes to the values is what the client sees.
            AuthorizeTokenInfo resultToken = ConsumerManager.RequestToken(consumerKey, authorizeToken, out error);
            if (resultToken != null)
            {
                //返回成功的结果                
                ArrayList arraylist = new ArrayList();
                arraylist.Add(resultToken);

                resultInfo.FLAG = true;
                resultInfo.CODE = "";
                resultInfo.DESC = "ok";
                resultInfo.DATA = arraylist;
            }
            else
            {
                //返回错误结果                
                resultInfo.FLAG = false;
                resultInfo.CODE = error.ERROR_CODE;
                resultInfo.DESC = error.ERROR_MESSAGE;
                resultInfo.DATA = null;
            }

            // The envelope is built by string concatenation. flag renders through bool.ToString as
            // "True" or "False", and code is "" on success.
            strMsg.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?> ");
            strMsg.AppendLine("<rsp method=\"" + method + "\" flag=\"" + resultInfo.FLAG + "\" code=\"" + resultInfo.CODE + "\"  desc=\"" + resultInfo.DESC + "\" >");
            strMsg.AppendLine("<data>");
            if (resultInfo.DATA != null)
            {
                // DATA always holds exactly one item on success, so reading index 0 is enough
                // here.
                strMsg.AppendLine("<token>" + ((AuthorizeTokenInfo)resultInfo.DATA[0]).OAUTH_TOKEN + "</token>");
                strMsg.AppendLine("<token_secret>" + ((AuthorizeTokenInfo)resultInfo.DATA[0]).OAUTH_TOKEN_SECRET + "</token_secret>");
            }
            strMsg.AppendLine("</data>");
            strMsg.AppendLine("</rsp>");

            return strMsg;
        }

        /// <summary>
        /// Marks an existing request token as authorized. It looks up the stored secret for the
        /// consumer and token pair, stamps the authorize time, and hands the record to
        /// ConsumerManager.AuthorizeToken.
        /// </summary>
        private StringBuilder OpenAPI_OAuth_AuthorizeToken(
            string method,
            ArrayList unSignArgumets,
            ArrayList signArgumets
            )
        {
            StringBuilder strMsg = new StringBuilder();

            ResultInfo resultInfo = new ResultInfo();
            ErrorType error = null;

            string consumerKey = GetArgumentValue(unSignArgumets, "oauth_consumer_key");
            // Both the consumer key and the token come from the unsigned list. Only the timestamp
            // and nonce are read from the signed list.
            string aouthToken = GetArgumentValue(unSignArgumets, "oauth_token");            
            long requestTimestamp = long.Parse(GetArgumentValue(signArgumets, "oauth_timestamp"));
            string nonce = GetArgumentValue(signArgumets, "oauth_nonce");


            AuthorizeTokenInfo authorizeToken = new AuthorizeTokenInfo();
            authorizeToken.OAUTH_CONSUMER_KEY = consumerKey;
            authorizeToken.OAUTH_TOKEN = aouthToken;
            // The error from this lookup is overwritten by the AuthorizeToken call below, so only
            // that call's error reaches the response.
            authorizeToken.OAUTH_TOKEN_SECRET = ConsumerManager.GetOAuthTokenSecret(consumerKey, aouthToken, out error);
            // The client's signed request timestamp is stored as the authorize timestamp.
            // OAUTH_TOKEN_REQUEST_TIMESTAMP is not set on this record.
            authorizeToken.OAUTH_TOKEN_AUTHORIZE_TIMESTAMP = requestTimestamp;
            authorizeToken.OAUTH_NONCE = nonce;

            AuthorizeTokenInfo resultToken = ConsumerManager.AuthorizeToken(authorizeToken, out error);

            if (resultToken != null)
            {
                //返回成功的结果                
                ArrayList arraylist = new ArrayList();
                arraylist.Add(resultToken);

                resultInfo.FLAG = true;
                resultInfo.CODE = "";
                resultInfo.DESC = "ok";
                resultInfo.DATA = arraylist;
            }
            else
            {
                //返回错误结果                
                resultInfo.FLAG = false;
                resultInfo.CODE = error.ERROR_CODE;
                resultInfo.DESC = error.ERROR_MESSAGE;
                resultInfo.DATA = null;
            }

            strMsg.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?> ");
            strMsg.AppendLine("<rsp method=\"" + method + "\" flag=\"" + resultInfo.FLAG + "\" code=\"" + resultInfo.CODE + "\"  desc=\"" + resultInfo.DESC + "\" >");
            strMsg.AppendLine("<data>");
            if (resultInfo.DATA != null)
            {
                strMsg.AppendLine("<token>" + ((AuthorizeTokenInfo)resultInfo.DATA[0]).OAUTH_TOKEN + "</token>");
                strMsg.AppendLine("<token_secret>" + ((AuthorizeTokenInfo)resultInfo.DATA[0]).OAUTH_TOKEN_SECRET + "</token_secret>");
            }
            strMsg.AppendLine("</data>");
            strMsg.AppendLine("</rsp>");

            return strMsg;
        }

        /// <summary>
        /// Trades an authorized token for an access token, using the secret stored for the consumer
        /// and token pair. This handler reads no signed arguments.
        /// </summary>
        private StringBuilder OpenAPI_OAuth_ExchangeAccessToken(
            string method,
            ArrayList unSignArgumets,
            ArrayList signArgumets
            )
        {
            StringBuilder strMsg = new StringBuilder();

            ResultInfo resultInfo = new ResultInfo();
            ErrorType error = null;

            string consumerKey = GetArgumentValue(unSignArgumets, "oauth_consumer_key");
            string aouthToken = GetArgumentValue(unSignArgumets, "oauth_token");
            string tokenSecret = ConsumerManager.GetOAuthTokenSecret(consumerKey, aouthToken, out error);

            // Only the token and its looked-up secret are passed on. The consumer key is used
            // solely to find that secret.
            AuthorizeTokenInfo resultToken = ConsumerManager.ExchangeAccessToken(aouthToken, tokenSecret);

            // On failure the code and description always come from Error.INVALID_EXPIRED_TOKEN,
            // whatever error the secret lookup reported.
            if (resultToken != null)
            {
                //返回成功的结果                
                ArrayList arraylist = new ArrayList();
                arraylist.Add(resultToken);

                resultInfo.FLAG = true;
                resultInfo.CODE = "";
                resultInfo.DESC = "ok";
                resultInfo.DATA = arraylist;
            }
            else
            {
                //返回错误结果                
                error = Error.INVALID_EXPIRED_TOKEN;
                resultInfo.FLAG = false;
                resultInfo.CODE = error.ERROR_CODE;
                resultInfo.DESC = error.ERROR_MESSAGE;
                resultInfo.DATA = null;
            }

            strMsg.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?> ");
            strMsg.AppendLine("<rsp method=\"" + method + "\" flag=\"" + resultInfo.FLAG + "\" code=\"" + resultInfo.CODE + "\"  desc=\"" + resultInfo.DESC + "\" >");
            strMsg.AppendLine("<data>");
            if (resultInfo.DATA != null)
            {
                strMsg.AppendLine("<token>" + ((AuthorizeTokenInfo)resultInfo.DATA[0]).OAUTH_TOKEN + "</token>");
                strMsg.AppendLine("<token_secret>" + ((AuthorizeTokenInfo)resultInfo.DATA[0]).OAUTH_TOKEN_SECRET + "</token_secret>");
            }
            strMsg.AppendLine("</data>");
            strMsg.AppendLine("</rsp>");

            return strMsg;
        }
        #endregion

        #region OpenID API 接口部分


        /// <summary>
        /// OpenID 接口 - 单根登录接口 GetUserToken
        /// </summary> 
        private StringBuilder OpenAPI_OpenID_SSO_GetUserToken(
            string method,
            ArrayList unSignArgumets,
            ArrayList signArgumets
            )
        {
            StringBuilder strMsg = new StringBuilder();

            //返回值对象
            ResultInfo resultInfo = new ResultInfo();

            ErrorType error = null;

            string uId = GetArgumentValue(signArgumets, "u_id");
            UserTokenInfo userToken = UserManager.GetToken(uId, out error);

            if (userToken != null)
            {
                //返回成功的结果                
                ArrayList arraylist = new ArrayList();
                arraylist.Add(userToken);

                resultInfo.FLAG = true;
                resultInfo.CODE = "";
                resultInfo.DESC = "ok";
                resultInfo.DATA = arraylist;
            }
            else
            {
                //返回错误结果                
                resultInfo.FLAG = false;
                // When UserManager returns no token and no error, the response carries an empty
                // code and the description "Can not find data" instead of failing.
                resultInfo.CODE = (error == null ? "" : error.ERROR_CODE);
                resultInfo.DESC = (error == null ? "Can not find data" : error.ERROR_MESSAGE);
                resultInfo.DATA = null;
            }

            strMsg.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?> ");
            strMsg.AppendLine("<rsp method=\"" + method + "\" flag=\"" + resultInfo.FLAG + "\" code=\"" + resultInfo.CODE + "\"  desc=\"" + resultInfo.DESC + "\" >");
            strMsg.AppendLine("<data>");
            if (resultInfo.DATA != null)
            {
                // DATA holds a single UserTokenInfo on success, so this loop writes exactly one
                // user_token and user_token_secret pair.
                foreach (UserTokenInfo info in resultInfo.DATA)
                {
                    strMsg.AppendLine("<user_token>" + info.USER_TOKEN + "</user_token>");
                    strMsg.AppendLine("<user_token_secret>" + info.USER_TOKEN_SECRET + "</user_token_secret>");
                }
            }
            strMsg.AppendLine("</data>");
            strMsg.AppendLine("</rsp>");

            return strMsg;
        }

        /// <summary>
        /// OpenID 接口 - 单根登录接口 GetUserInfo
        /// </summary> 
        private StringBuilder OpenAPI_OpenID_SSO_GetUserInfo(
            string method,
            ArrayList unSignArgumets,
            ArrayList signArgumets
            )
        {
            StringBuilder strMsg = new StringBuilder();

            //返回值对象
            ResultInfo resultInfo = new ResultInfo();

            ErrorType error = null;

            string uId = GetArgumentValue(signArgumets, "u_id");
            string uToken = GetArgumentValue(signArgumets, "u_token");
            // The user is only returned when UserManager accepts both the id and the token, so a
            // wrong token yields the failure branch just as an unknown id does.
            VUserInfo vUser = UserManager.GetUserInfo(uId, uToken);

            if (vUser != null)
            {
                //返回成功的结果                
                ArrayList arraylist = new ArrayList();
                arraylist.Add(vUser);

                resultInfo.FLAG = true;
                resultInfo.CODE = "";
                resultInfo.DESC = "ok";
                resultInfo.DATA = arraylist;
            }
            else
            {
                //返回错误结果                
                resultInfo.FLAG = false;
                // The code stays empty on this failure path, so clients can tell this error only
                // by flag="False" and the description text.
                resultInfo.CODE = "";
                resultInfo.DESC = (error == null ? "Can not find data" : error.ERROR_CODE);
                resultInfo.DATA = null;
            }

            strMsg.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?> ");
            strMsg.AppendLine("<rsp method=\"" + method + "\" flag=\"" + resultInfo.FLAG + "\" code=\"" + resultInfo.CODE + "\"  desc=\"" + resultInfo.DESC + "\" >");
            strMsg.AppendLine("<data>");
            if (resultInfo.DATA != null)
            {
                foreach (VUserInfo info in resultInfo.DATA)
                {
                    strMsg.AppendLine("<user>");
                    // SecurityElement.Escape replaces <, >, &, " and ' with XML entities, so a
                    // nick name such as "A&B" is written as "A&amp;B" and cannot break the element
                    // structure.
                    strMsg.AppendLine("<user_id>" + SecurityElement.Escape(info.USER_ID) + "</user_id>");
                    strMsg.AppendLine("<nick_name>" + SecurityElement.Escape(info.NICK_NAME) + "</nick_name>");
                    strMsg.AppendLine("<email>" + SecurityElement.Escape(info.EMAIL) + "</email>");
                    strMsg.AppendLine("</user>");
                }
            }
            strMsg.AppendLine("</data>");
            strMsg.AppendLine("</rsp>");

            return strMsg;
        }


        #endregion
    }
}
