/*
 * Drives the OAuth and OpenID REST calls and the consumer test pages end to end through
 * APIController on a test site. A static field runs Setup once per class. Setup registers six
 * methods with their arguments, a level granting five of them, two consumers and an authorized
 * user token. Each test builds signed query strings, sends them to API/Rest, and reads the flag,
 * desc and result elements from the XML placed in the view data. The tests rely on that shared
 * data and on tokens issued during the test itself.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Xml.Linq;
using OpenAPI.BLL.API;
using OpenAPI.BLL.OAuth;
using OpenAPI.BLL.OpenID;
using OpenAPI.Model.API;
using OpenAPI.Model.Comm;
using OpenAPI.Model.OAuth;
using OpenAPI.Model.OpenID;
using OpenAPI.Web.Mvc.Controllers;
using Utility;
using Xunit;

namespace OpenAPI.Tests
{
    /// <summary>
    /// API/Rest and the API test pages through APIController, with the built-in methods entered as
    /// a manager enters them.
    /// </summary>
    public class ApiTests
    {
        /// <summary>
        /// Static initializer: Setup runs when the class is first used, before any test reads
        /// consumer.
        /// </summary>
        private static readonly ConsumerInfo consumer = Setup();

        private static ConsumerInfo Setup()
        {
            TestSite.Init();
            ErrorType error;
            // Every method takes these two as unsigned arguments except requesttoken, which has
            // only the consumer key.
            string[] tokenArgs = { "oauth_consumer_key", "oauth_token" };
            // For each method name, index 0 lists the unsigned arguments and index 1 the signed
            // ones.
            var methods = new Dictionary<string, string[][]>
            {
                { "openapi.oauth.requesttoken", new[] { new[] { "oauth_consumer_key" }, new[] { "oauth_timestamp", "oauth_nonce" } } },
                { "openapi.oauth.authorizetoken", new[] { tokenArgs, new[] { "oauth_timestamp", "oauth_nonce" } } },
                { "openapi.oauth.exchangeaccesstoken", new[] { tokenArgs, new[] { "oauth_timestamp" } } },
                { "openapi.openid.sso.getusertoken", new[] { tokenArgs, new[] { "u_id" } } },
                { "openapi.openid.sso.getuserinfo", new[] { tokenArgs, new[] { "u_id", "u_token" } } },
                { "openapi.outside.level", new[] { tokenArgs, new[] { "u_id" } } },
            };
            foreach (var m in methods)
            {
                // Each out error is overwritten without being checked, so a failed insert shows up
                // only as a later assertion failure.
                MethodManager.Add(new MethodInfo { METHOD_NAME = m.Key, METHOD_TEXT = m.Key, METHOD_ORDER = "1", USED_YN = 'Y', CATEGORY_CD = "api" }, out error);
                foreach (string a in m.Value[0])
                    MethodManager.AddUnSignArgument(new MethodUnSignArgumentInfo { METHOD_NAME = m.Key, ARGUMENT_NAME = a, ARGUMENT_DATATYPE = "string" }, out error);
                foreach (string a in m.Value[1])
                    MethodManager.AddSignArgument(new MethodSignArgumentInfo { METHOD_NAME = m.Key, ARGUMENT_NAME = a, ARGUMENT_DATATYPE = "string" }, out error);
            }
            ConsumerManager.InsertConsumerLevel(new ConsumerLevelInfo { CONSUMER_LEVEL = "apilevel", CONSUMER_LEVEL_NAME = "API" }, out error);
            // The level gets every method except openapi.outside.level, which RestRefusals calls
            // to check the level refusal.
            ConsumerManager.SaveMethodsToConsumerLevel("apilevel", methods.Keys.Where(k => k != "openapi.outside.level").ToArray(), out error);
            ConsumerInfo c = new ConsumerInfo { OAUTH_CONSUMER_KEY = "apikey", OAUTH_CONSUMER_SECRET = "apisecret", CONSUMER_REQUEST_URL = "r", CONSUMER_CALLBACK_URL = "c", CONSUMER_NAME = "API consumer", CONSUMER_EMAIL = "e", CONSUMER_LEVEL = "apilevel", CONSUMER_STATUS = 1 };
            ConsumerManager.ConsumerRegister(c, out error);
            // A second consumer in the same level lets RestRefusals hold a token that is requested
            // but never authorized, apart from the first consumer's tokens.
            ConsumerManager.ConsumerRegister(new ConsumerInfo { OAUTH_CONSUMER_KEY = "apikey2", OAUTH_CONSUMER_SECRET = "apisecret2", CONSUMER_REQUEST_URL = "r", CONSUMER_CALLBACK_URL = "c", CONSUMER_NAME = "API consumer 2", CONSUMER_EMAIL = "e", CONSUMER_LEVEL = "apilevel", CONSUMER_STATUS = 1 }, out error);

            // The ampersand in the nickname checks that it survives XML escaping in the
            // getuserinfo response.
            UserManager.Register(new UserInfo { USER_ID = "uid-api", LOGIN_ID = "bob", LOGIN_PWD = "pw", NICK_NAME = "Bob & Co", EMAIL = "bob@b", STATUS = 1 }, out error);
            long now = StringHelper.GetTimeStemp();
            // Inserted with status 0 and then authorized, so getusertoken and getuserinfo can
            // return bobtoken.
            UserManager.RequestToken(new UserTokenInfo { USER_ID = "uid-api", USER_TOKEN = "bobtoken", USER_TOKEN_SECRET = "bobsecret", USER_TOKEN_STATUS = 0, USER_TOKEN_TIMESTAMP = now }, out error);
            UserManager.AuthorizeToken(new UserTokenInfo { USER_ID = "uid-api", USER_TOKEN = "bobtoken", USER_TOKEN_SECRET = "bobsecret", USER_TOKEN_TIMESTAMP = now }, out error);
            return c;
        }

        /// <summary>
        /// Calls API/Rest signed with the secret: MD5 of the secret, then each signed argument's
        /// name and lower-cased URL-encoded value, sorted by name.
        /// </summary>
        private static XElement Rest(string method, string secret, string[] unsigned, string[] signed)
        {
            // Example: secret s with signed oauth_timestamp=5 and oauth_nonce=A b gives the MD5
            // input "soauth_noncea+boauth_timestamp5".
            string sign = secret;
            // Ordinal sort on the name only, so the order follows character codes whatever the
            // culture.
            foreach (string pair in signed.OrderBy(p => p.Split('=')[0], System.StringComparer.Ordinal))
            {
                // Split on '=' keeps only the text before any second '=', so values here must not
                // contain one.
                string[] kv = pair.Split('=');
                sign += kv[0] + HttpUtility.UrlEncode(kv[1]).ToLower();
            }
            // Unsigned then signed pairs, each value URL-encoded but not lower-cased; only the
            // signature input is lower-cased.
            return Rest("api_method=" + method + "&" + string.Join("&", unsigned.Concat(signed).Select(p => p.Split('=')[0] + "=" + HttpUtility.UrlEncode(p.Split('=')[1])))
                + "&api_signature=" + StringHelper.GetMd5String(sign));
        }

        private static XElement Rest(string query)
        {
            TestSite.Request("GET", query, "");
            // The controller's Rest action is expected to return a view whose ViewData["XML"]
            // holds the whole response document.
            string xml = (string)((ViewResult)TestSite.Invoke(new APIController(), "Rest")).ViewData["XML"];
            Assert.StartsWith("<?xml", xml);
            return XElement.Parse(xml);
        }

        private static string Value(XElement rsp, string name)
        {
            // Single throws when the element is missing or repeated, so each lookup also checks
            // the response shape.
            return rsp.Descendants(name).Single().Value;
        }

        /// <summary>
        /// later moves the timestamp forward in seconds; the nonce is a fresh GUID on each call.
        /// </summary>
        private static string[] Timestamp(int later = 0)
        {
            return new[] { "oauth_timestamp=" + (StringHelper.GetTimeStemp() + later), "oauth_nonce=" + StringHelper.GetGuidString() };
        }

        private static XElement RequestToken(string key, string secret)
        {
            XElement rsp = Rest("openapi.oauth.requesttoken", secret, new[] { "oauth_consumer_key=" + key }, Timestamp());
            Assert.Equal("True", rsp.Attribute("flag").Value);
            return rsp;
        }

        [Fact]
        public void OAuthAndOpenIDCalls()
        {
            // Request token for the first consumer; its token secret then signs every later call
            // in this test.
            XElement requested = RequestToken("apikey", "apisecret");
            string token = Value(requested, "token"), secret = Value(requested, "token_secret");
            string[] unsigned = { "oauth_consumer_key=apikey", "oauth_token=" + token };

            // authorizing needs a time later than the request's
            Assert.Equal("false", Rest("openapi.oauth.authorizetoken", secret, unsigned, new[] { "oauth_timestamp=1", "oauth_nonce=n" }).Attribute("flag").Value.ToLower());
            // Timestamp(1) is one second ahead, so it is later than the request's time even within
            // the same second.
            XElement authorized = Rest("openapi.oauth.authorizetoken", secret, unsigned, Timestamp(1));
            Assert.True(authorized.Attribute("flag").Value == "True", authorized.ToString());
            Assert.Equal(token, Value(authorized, "token"));

            // The consumer's token signs the call, and the user's stored token and secret come
            // back.
            XElement userToken = Rest("openapi.openid.sso.getusertoken", secret, unsigned, new[] { "u_id=uid-api" });
            Assert.Equal("bobtoken", Value(userToken, "user_token"));
            Assert.Equal("bobsecret", Value(userToken, "user_token_secret"));
            XElement userInfo = Rest("openapi.openid.sso.getuserinfo", secret, unsigned, new[] { "u_id=uid-api", "u_token=bobtoken" });
            Assert.Equal("Bob & Co", Value(userInfo, "nick_name"));
            Assert.Equal("bob@b", Value(userInfo, "email"));

            // A timestamp of 1 still succeeds here, unlike the authorizetoken call above.
            XElement exchanged = Rest("openapi.oauth.exchangeaccesstoken", secret, unsigned, new[] { "oauth_timestamp=1" });
            Assert.True(exchanged.Attribute("flag").Value == "True", exchanged.ToString());
            string access = Value(exchanged, "token"), accessSecret = Value(exchanged, "token_secret");
            // The exchange issues a new token and secret, which then sign getuserinfo in place of
            // the request token.
            Assert.NotEqual(token, access);
            Assert.Equal("Bob & Co", Value(Rest("openapi.openid.sso.getuserinfo", accessSecret, new[] { "oauth_consumer_key=apikey", "oauth_token=" + access }, new[] { "u_id=uid-api", "u_token=bobtoken" }), "nick_name"));
            // A second exchange with the old token is refused, so a request token is exchanged
            // only once.
            Assert.Equal("Invalid / expired Token", Rest("openapi.oauth.exchangeaccesstoken", secret, unsigned, new[] { "oauth_timestamp=1" }).Attribute("desc").Value);
        }

        [Fact]
        public void RestRefusals()
        {
            // Key is right but the secret is not, so only the signature check can fail.
            XElement bad = Rest("openapi.oauth.requesttoken", "wrongsecret", new[] { "oauth_consumer_key=apikey" }, Timestamp());
            Assert.Equal("false", bad.Attribute("flag").Value);
            Assert.Equal("Invalid signature", bad.Attribute("desc").Value);

            // the second consumer's token is requested here only, so it is never authorized
            XElement requested = RequestToken("apikey2", "apisecret2");
            string token = Value(requested, "token"), secret = Value(requested, "token_secret");
            string[] unsigned = { "oauth_consumer_key=apikey2", "oauth_token=" + token };
            // a signed value with a plus and a percent sign
            Assert.Equal("True", Rest("openapi.oauth.requesttoken", "apisecret2", new[] { "oauth_consumer_key=apikey2" }, new[] { "oauth_timestamp=" + StringHelper.GetTimeStemp(), "oauth_nonce=a+b%" }).Attribute("flag").Value);
            // a token not yet authorized
            Assert.Equal("Invalid oauth token/secret", Rest("openapi.openid.sso.getusertoken", secret, unsigned, new[] { "u_id=uid-api" }).Attribute("desc").Value);
            // a method outside the consumer's level
            Assert.Equal("Can't execute this method", Rest("openapi.outside.level", secret, unsigned, new[] { "u_id=uid-api" }).Attribute("desc").Value);
            // No api_signature and no signed arguments at all, so the request must be refused.
            Assert.Equal("false", Rest("api_method=openapi.oauth.requesttoken&oauth_consumer_key=apikey").Attribute("flag").Value);
        }

        private static ViewResult Consumer(string verb, string action, string form)
        {
            // Session values are set after TestSite.Request and before Invoke; USER_ID and
            // PASSWORD carry the consumer key and secret the test pages fill in.
            TestSite.Request(verb, "", form);
            HttpContext.Current.Session["USER_TYPE"] = "Consumer";
            HttpContext.Current.Session["USER_NAME"] = "API consumer";
            HttpContext.Current.Session["USER_ID"] = "apikey";
            HttpContext.Current.Session["PASSWORD"] = "apisecret";
            return (ViewResult)TestSite.Invoke(new APIController(), action);
        }

        [Fact]
        public void TestTool()
        {
            Assert.Contains(((SelectList)Consumer("GET", "Test", "").ViewData["API_METHOD"]).Items.Cast<SelectListItem>(), i => i.Value == "openapi.oauth.requesttoken");

            // the test page fills the consumer key and secret from the session and builds a signed URL
            ViewResult chosen = Consumer("POST", "Test", "ddlAPI_METHOD=openapi.oauth.requesttoken");
            // Posting only the method name returns the secret and the unsigned argument, prefilled
            // from the session.
            Assert.Equal("apisecret", ((ArgumentInfo)chosen.ViewData["API_SECRET_ARGUMENT"]).Value);
            Assert.Equal("apikey", ((System.Collections.ArrayList)chosen.ViewData["UnSignArgumets"]).Cast<ArgumentInfo>().Single().Value);
            string form = "ddlAPI_METHOD=openapi.oauth.requesttoken&oauth_consumer_key=apikey&txtAPI_SECRET=apisecret&oauth_timestamp="
                + StringHelper.GetTimeStemp() + "&oauth_nonce=" + StringHelper.GetGuidString();
            string url = (string)Consumer("POST", "Test", form).ViewData["URL"];
            // Only the query part is replayed through Rest below, so the host in the URL does not
            // matter to that check.
            Assert.StartsWith("http://127.0.0.1:8080/API/Rest?api_method=openapi.oauth.requesttoken", url);
            Assert.Equal("True", Rest(url.Substring(url.IndexOf('?') + 1)).Attribute("flag").Value);

            // the post test page computes the signature the endpoint accepts
            form = "ddlAPI_METHOD=openapi.oauth.requesttoken&oauth_timestamp=" + StringHelper.GetTimeStemp() + "&oauth_nonce=n1";
            string signature = (string)Consumer("POST", "PostTest", form).ViewData["API_SIGNATURE"];
            // The form carries no key or secret, yet the signature verifies for apikey, so
            // PostTest signs with the session's consumer.
            Assert.Equal("True", Rest(form.Replace("ddlAPI_METHOD", "api_method") + "&oauth_consumer_key=apikey&api_signature=" + signature).Attribute("flag").Value);

            // the test pages are for consumers only
            TestSite.Request("GET", "", "");
            HttpContext.Current.Session["USER_TYPE"] = "Manager";
            HttpContext.Current.Session["USER_NAME"] = "Manager";
            // A manager session with USER_NAME set still gets 401, so the test page checks the
            // user type and not just the log-on.
            Assert.IsType<HttpUnauthorizedResult>(TestSite.Invoke(new APIController(), "Test"));
        }

        [Fact]
        public void SubmitRequestRefusesBadUrls()
        {
            TestSite.Request("POST", "", "request_url=");
            HttpContext.Current.Session["USER_TYPE"] = "Consumer";
            HttpContext.Current.Session["USER_NAME"] = "API consumer";
            Assert.Equal("请求URL不能空", TestSite.Json(TestSite.Invoke(new APIController(), "AjaxSubmitRequest")).DESC);
            // A file: scheme URL is refused with the same message as a URL on a foreign host.
            TestSite.Request("POST", "", "request_url=file%3A%2F%2F%2Fetc%2Fpasswd");
            HttpContext.Current.Session["USER_TYPE"] = "Consumer";
            HttpContext.Current.Session["USER_NAME"] = "API consumer";
            Assert.Equal("请求URL无效", TestSite.Json(TestSite.Invoke(new APIController(), "AjaxSubmitRequest")).DESC);
            // only this site's API/Rest (API_URL) is fetched
            TestSite.Request("POST", "", "request_url=http%3A%2F%2F127.0.0.1%3A9%2Frsp.xml");
            HttpContext.Current.Session["USER_TYPE"] = "Consumer";
            HttpContext.Current.Session["USER_NAME"] = "API consumer";
            Assert.Equal("请求URL无效", TestSite.Json(TestSite.Invoke(new APIController(), "AjaxSubmitRequest")).DESC);
        }
    }
}
