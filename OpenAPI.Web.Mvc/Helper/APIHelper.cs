/*
 * Builds and checks the MD5 request signatures used by the API and supplies related values.
 * Argument lists come from MethodManager as lowercased ArgumentInfo pairs, and the Request
 * variants overwrite their values from the current HTTP request. The URL builder and the validator
 * both sign by sorting the signed arguments, putting the secret first, then appending each name
 * followed by its lowercased URL-encoded value. GetSignSecretKey picks the secret: the consumer
 * secret for the request-token method and the token secret for every other method.
 * ExecuteAPIMethod gathers the request's arguments and passes them to a proxy located by
 * reflection.
 */
using System;
using System.Collections;
using System.Text;
using System.Web;
using Utility;
using OpenAPI;
using OpenAPI.IDAL;
using OpenAPI.BLL.OAuth;
using OpenAPI.BLL.API;
using OpenAPI.Model.Comm;
using OpenAPI.Model.OAuth;
using System.Collections.Generic;
using System.Web.Mvc;
using System.Configuration;

namespace OpenAPI.Web.Mvc.Helper
{
    public abstract class APIHelper
    {
        /// <summary>
        /// Read once when the type is initialized; a missing API_URL setting makes ToString throw,
        /// and every later use of the class fails.
        /// </summary>
        static string API_URL = ConfigurationManager.AppSettings["API_URL"].ToString();

        //token开发者key
        public static string CreateOAuthToken()
        {
            // Hashes a freshly generated GUID string, so each call yields a new value;
            // CreateOAuthTokenSecret works the same way.
            return StringHelper.GetMd5String(StringHelper.GetGuidString());
        }

        //token开发者secret
        public static string CreateOAuthTokenSecret()
        {
            return StringHelper.GetMd5String(StringHelper.GetGuidString());
        }

        /// <summary>
        /// Produces sample signed arguments for a method. Timestamp, nonce and version get fresh
        /// values, while every other argument keeps its stored ARGUMENT_VALUE. Names are
        /// lowercased, so the switch matches regardless of how they are stored.
        /// </summary>
        public static ArrayList GetSignArguments(string method)
        { 
            ArrayList list=new ArrayList();

            foreach (var item 
                in MethodManager.GetSignArguments(method))
            {
                switch (item.ARGUMENT_NAME.ToLower())
                {
                    case "oauth_timestamp":
                        list.Add(new ArgumentInfo(item.ARGUMENT_NAME.ToLower(), GetTimeStemp().ToString()));
                        break;
                    case "oauth_nonce":
                        list.Add(new ArgumentInfo(item.ARGUMENT_NAME.ToLower(), Utility.StringHelper.GetGuidString()));
                        break;
                    case "oauth_version":
                        list.Add(new ArgumentInfo(item.ARGUMENT_NAME.ToLower(), "1.0"));
                        break;
                    default:
                        list.Add(new ArgumentInfo(item.ARGUMENT_NAME.ToLower(), item.ARGUMENT_VALUE));
                        break;
                }
            }

            return list;
        }

        public static ArrayList GetUnSignArguments(string method)
        {
            ArrayList list = new ArrayList();

            foreach (var item 
                in OpenAPI.BLL.API.MethodManager.GetUnSignArguments(method))
            {
                list.Add(new ArgumentInfo(item.ARGUMENT_NAME.ToLower(), item.ARGUMENT_VALUE));
            }

            return list;
        }

        /// <summary>
        /// Looks up the signing secret for the current request. The request-token method uses the
        /// consumer secret for oauth_consumer_key, and other methods use the token secret found by
        /// consumer key plus oauth_token.
        /// </summary>
        public static string GetSignSecret(string method, out ErrorType error)
        {
            error = null;

            string secret = "";

            string key = GetSignSecretKey(method);

            if (key == "oauth_consumer_key")
            {
                secret =
                    ConsumerManager.GetOAuthConsumerSecret
                    (StringHelper.GetRequest("oauth_consumer_key"), out error);
            }
            else if (key == "oauth_token")
            {
                secret = 
                    ConsumerManager.GetOAuthTokenSecret
                    (StringHelper.GetRequest("oauth_consumer_key"),
                     StringHelper.GetRequest("oauth_token"),                     
                     out error);
            }
            else
            {
                secret = "";
            }

            return secret;
        }

        public static string GetSignSecretKey(string method)
        {
            string key = "";

            // The comparison ignores case and surrounding spaces, so " OpenAPI.OAuth.RequestToken
            // " still selects oauth_consumer_key.
            if (method.ToLower().Trim() == "openapi.oauth.requesttoken")
            {
                key = "oauth_consumer_key";
            }
            else
            {
                key = "oauth_token";
            }

            return key;
        }

        /// <summary>
        /// 签名验证
        /// </summary>
        public static bool ValidateSignature(string api_method, string api_signature,out ErrorType error)
        {
            error = null;
           
            // An empty secret ends validation at once, and the caller sees whatever error
            // GetSignSecret set, which may be null.
            string secret = GetSignSecret(api_method, out error);
            
            if (string.IsNullOrEmpty(secret))
            {
                return false;
            }

            // This list only fixes which names must be present; their values are read again from
            // Request below.
            ArrayList signArguments = GetRequestSignArguments(api_method);

            StringBuilder signStr = new StringBuilder();

            ArrayList arguments = new ArrayList();

            for (int i = 0; i < signArguments.Count; i++)
            {
                ArgumentInfo ai = (ArgumentInfo)signArguments[i];

                try
                {
                    // A missing parameter makes the indexer return null and ToString throw. The
                    // catch turns that into a need-argument error naming the first absent
                    // parameter.
                    arguments.Add(new ArgumentInfo(ai.Name, HttpContext.Current.Request[ai.Name].ToString()));
                }
                catch
                {
                    error = Error.NewError("", "need argument:" + ai.Name);
                    return false;
                }
                
            }

            // ArrayList.Sort relies on ArgumentInfo's own comparison, the same one GetUrl and
            // GetSignautre use, so the signer and this check order the pairs alike.
            arguments.Sort();
            signStr.Append(secret);

            for (int i = 0; i < arguments.Count; i++)
            {
                ArgumentInfo ai = (ArgumentInfo)arguments[i];
                signStr.Append(ai.Name);
                // Only the encoded value is lowercased, not the raw one. For example, secret "abc"
                // with the value "A B" gives "abc" + name + "a+b".
                signStr.Append(HttpUtility.UrlEncode(ai.Value).ToLower());
            }

            string signCode = StringHelper.GetMd5String(signStr.ToString());

            // Compares without stopping at the first mismatch; the comparison is case-sensitive,
            // so the caller's signature must use the same letter case as GetMd5String.
            bool returnValue = FixedTimeEquals(api_signature, signCode);

            if (returnValue)
            {
                error = null;
            }
            else
            {
                error = Error.INVALID_SIGNATURE;
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the method list with one extra item, such as a "please choose" entry, inserted
        /// at index 0.
        /// </summary>
        public static IList<SelectListItem> GetMethods(string insertText, string insertValue)
        {            
            IList<SelectListItem> list=new List<SelectListItem>();

            list=GetMethods();

            SelectListItem item=new SelectListItem();
            item.Text = insertText;
            item.Value = insertValue;

            list.Insert(0, item);

            return list;
        }

        public static IList<SelectListItem> GetMethods()
        {
            IList<SelectListItem> list = new List<SelectListItem>();

            foreach (var item in MethodManager.GetMethods("Y"))
            {
                SelectListItem li = new SelectListItem();
                // The display text keeps the stored case, while the value is lowercased.
                li.Text = item.METHOD_NAME;
                li.Value = item.METHOD_NAME.ToLower();

                list.Add(li);
            }

            return list;
        }

        public static long GetTimeStemp()
        {
            // Whole seconds since 1970-01-01 00:00 in UTC; the cast drops the fraction.
            return (long)(DateTime.UtcNow - Convert.ToDateTime("1970-01-01")).TotalSeconds;
        }

        /// <summary>
        /// Builds a callable URL of the form API_URL?api_method=method&amp;unsigned
        /// pairs&amp;signed pairs&amp;api_signature=hash. Unsigned arguments keep their order and
        /// are not signed. The query string carries URL-encoded values in their original case,
        /// while the signature uses the lowercased encoding, matching ValidateSignature.
        /// </summary>
        public static string GetUrl(string method,ArrayList unSignArguments, ArrayList arguments, string secret)
        {
            StringBuilder url = new StringBuilder();

            StringBuilder unSignStr = new StringBuilder();

            StringBuilder signStr = new StringBuilder();

            StringBuilder apiStr = new StringBuilder();

            // The method name is inserted without URL encoding.
            url.AppendFormat("{0}?api_method={1}", API_URL, method);

            for (int i = 0; i < unSignArguments.Count; i++)
            {
                ArgumentInfo ai = (ArgumentInfo)unSignArguments[i];
                unSignStr.Append("&");
                unSignStr.Append(ai.Name);
                unSignStr.Append("=");
                unSignStr.Append(HttpUtility.UrlEncode(ai.Value));
            }

            // Sorts the caller's list in place, so the caller sees the new order afterwards.
            arguments.Sort();
            apiStr.Append(secret);
            for (int i = 0; i < arguments.Count; i++)
            {
                ArgumentInfo ai = (ArgumentInfo)arguments[i];
                signStr.Append("&");
                signStr.Append(ai.Name);
                signStr.Append("=");
                signStr.Append(HttpUtility.UrlEncode(ai.Value));

                apiStr.Append(ai.Name);
                apiStr.Append(HttpUtility.UrlEncode(ai.Value).ToLower());
            }
            string signautre = StringHelper.GetMd5String(apiStr.ToString());

            url.Append(unSignStr);
            url.Append(signStr);
            url.Append("&api_signature=");
            url.Append(signautre);

            return url.ToString();
        }

        public static string GetSignautre(string method, ArrayList arguments, string secret)
        {
            StringBuilder apiStr = new StringBuilder();
            // Computes the same hash that GetUrl appends as api_signature, and it also sorts the
            // caller's list in place.
            arguments.Sort();
            apiStr.Append(secret);
            for (int i = 0; i < arguments.Count; i++)
            {
                ArgumentInfo ai = (ArgumentInfo)arguments[i];
                apiStr.Append(ai.Name);
                apiStr.Append(HttpUtility.UrlEncode(ai.Value).ToLower());
            }
            string signautre = StringHelper.GetMd5String(apiStr.ToString());

            return signautre;
        }

        public static string ExecuteAPIMethod(string method)
        {
            ///构建proxy
            IAPIProxy proxy = CreateAPIProxy();

            string msg = "";

            /////构建unSignargu
            ArrayList unSignArguments = GetRequestUnSignArguments(method);

            /////构建signargu
            ArrayList signArguments = GetRequestSignArguments(method);

            // Generated timestamp and nonce values never reach the proxy, because the Request
            // variants overwrite every value with what the current request carries.
            msg = proxy.ExecuteAPIMethod(method, unSignArguments, signArguments);

            return msg;
        }

        public static ArrayList GetRequestUnSignArguments(string method)
        {
            ArrayList unSignArguments = GetUnSignArguments(method);

            foreach (ArgumentInfo unSignArg in unSignArguments)
            {
                // A parameter missing from the request gets whatever StringHelper.GetRequest
                // returns for it.
                unSignArg.Value = StringHelper.GetRequest(unSignArg.Name);
            }

            return unSignArguments;
        }

        public static ArrayList GetRequestSignArguments(string method)
        {
            ArrayList signArguments = GetSignArguments(method);

            foreach (ArgumentInfo signArg in signArguments)
            {
                signArg.Value = StringHelper.GetRequest(signArg.Name);
            }

            return signArguments;
        }

        private static bool FixedTimeEquals(string a, string b)
        {
            if (a == null || b == null)
            {
                return a == b;
            }

            // Mismatched lengths set diff before the loop. For example, "ab" against "abc" gives 2
            // ^ 3 = 1, so the result is false even though the shared characters match.
            int diff = a.Length ^ b.Length;
            for (int i = 0; i < a.Length && i < b.Length; i++)
            {
                // The loop always runs over the shorter length and ORs in every difference, so its
                // time does not depend on where the first mismatch is.
                diff |= a[i] ^ b[i];
            }

            return diff == 0;
        }

        private static OpenAPI.IDAL.IAPIProxy CreateAPIProxy()
        {
            // Resolves the proxy by the names ProxyBLL and APIProxyManager; the cast throws
            // InvalidCastException if the located object does not implement IAPIProxy.
            return (OpenAPI.IDAL.IAPIProxy)ReflectServiceLocator.LocateObject("ProxyBLL", "APIProxyManager");
        }

       
    }
}
