/*
 * Drives the business managers directly for consumer levels, consumers, method categories, methods
 * and their arguments, level-to-method mappings, documents, OAuth tokens and OpenID users, with no
 * web layer in between. Each test writes rows through a manager, reads them back through its
 * getters, and usually deletes them again, checking the bool or null result and the ErrorType that
 * each call hands back. Each test uses its own keys, such as lv1, dc, data.args or uid-data, so no
 * test reads another's rows. Token timestamps are seconds counted back from
 * StringHelper.GetTimeStemp, so the timeout windows are checked against the current clock.
 */
using System.Linq;
using OpenAPI.BLL.API;
using OpenAPI.BLL.OAuth;
using OpenAPI.BLL.OpenID;
using OpenAPI.Model.API;
using OpenAPI.Model.Comm;
using OpenAPI.Model.OAuth;
using OpenAPI.Model.OpenID;
using Utility;
using Xunit;

namespace OpenAPI.Tests
{
    /// <summary>
    /// The managers through DALFactory, the locator, the DAL and LINQ to SQL down to SQLite.
    /// </summary>
    public class DataTests
    {
        /// <summary>
        /// xUnit builds a new instance of this class for every test, so TestSite.Init runs before
        /// each one.
        /// </summary>
        public DataTests()
        {
            TestSite.Init();
        }

        /// <summary>
        /// Key and secret are MD5 strings of fresh GUID strings, so every call gives a consumer
        /// with a new key and secret. Two consumers built here can therefore clash only on the name
        /// or level the caller passes.
        /// </summary>
        private static ConsumerInfo NewConsumer(string name, string level)
        {
            return new ConsumerInfo
            {
                OAUTH_CONSUMER_KEY = StringHelper.GetMd5String(StringHelper.GetGuidString()),
                OAUTH_CONSUMER_SECRET = StringHelper.GetMd5String(StringHelper.GetGuidString()),
                CONSUMER_REQUEST_URL = "http://c/r", CONSUMER_CALLBACK_URL = "http://c/c",
                CONSUMER_STATUS = 1, CONSUMER_NAME = name, CONSUMER_EMAIL = "c@c", CONSUMER_LEVEL = level
            };
        }

        [Fact]
        public void ConsumerLevels()
        {
            ErrorType error;
            // The first insert of lv1 succeeds, and the second insert with the same code is
            // refused even though its name differs.
            Assert.True(ConsumerManager.InsertConsumerLevel(new ConsumerLevelInfo { CONSUMER_LEVEL = "lv1", CONSUMER_LEVEL_NAME = "One" }, out error));
            Assert.False(ConsumerManager.InsertConsumerLevel(new ConsumerLevelInfo { CONSUMER_LEVEL = "lv1", CONSUMER_LEVEL_NAME = "Again" }, out error));
            // The update is matched by CONSUMER_LEVEL and replaces the name and description, which
            // the list read on the next line confirms.
            Assert.True(ConsumerManager.UpdateConsumerLevel(new ConsumerLevelInfo { CONSUMER_LEVEL = "lv1", CONSUMER_LEVEL_NAME = "Uno", CONSUMER_LEVEL_DESC = "d" }, out error));
            Assert.Contains(ConsumerManager.GetConsumerLevels(), l => l.CONSUMER_LEVEL == "lv1" && l.CONSUMER_LEVEL_NAME == "Uno");
            // After the delete, GetConsumerLevel returns null and a second delete of the same code
            // returns false rather than throwing.
            Assert.True(ConsumerManager.DeleteConsumerLevel("lv1", out error));
            Assert.Null(ConsumerManager.GetConsumerLevel("lv1"));
            Assert.False(ConsumerManager.DeleteConsumerLevel("lv1", out error));
        }

        [Fact]
        public void Consumers()
        {
            ErrorType error;
            ConsumerInfo c = NewConsumer("Data consumer", "lv2");
            Assert.True(ConsumerManager.ConsumerRegister(c, out error));
            // This consumer has a new key and secret but the same name, so registration is refused
            // on the name alone and the message is left in error.
            Assert.False(ConsumerManager.ConsumerRegister(NewConsumer("Data consumer", "lv2"), out error));
            Assert.Equal("存在同名消费方", error.ERROR_MESSAGE);

            // The secret is looked up by key alone, and it must match the one generated in
            // NewConsumer.
            Assert.Equal(c.OAUTH_CONSUMER_SECRET, ConsumerManager.GetOAuthConsumerSecret(c.OAUTH_CONSUMER_KEY, out error));
            c.CONSUMER_NAME = "Data consumer 2";
            // ConsumerModify finds the row by key and secret and changes only the name here;
            // GetConsumer needs both key and secret to find it.
            Assert.True(ConsumerManager.ConsumerModify(c, out error));
            Assert.Equal("Data consumer 2", ConsumerManager.GetConsumer(c.OAUTH_CONSUMER_KEY, c.OAUTH_CONSUMER_SECRET).CONSUMER_NAME);
            Assert.Contains(ConsumerManager.GetConsumers(), x => x.OAUTH_CONSUMER_KEY == c.OAUTH_CONSUMER_KEY);
            Assert.True(ConsumerManager.DeleteConsumer(c.OAUTH_CONSUMER_KEY, c.OAUTH_CONSUMER_SECRET, out error));
            Assert.Null(ConsumerManager.GetConsumer(c.OAUTH_CONSUMER_KEY, c.OAUTH_CONSUMER_SECRET));
            // Once the consumer is gone, the secret lookup returns an empty string instead of null
            // and sets error code 40101.
            Assert.Equal("", ConsumerManager.GetOAuthConsumerSecret(c.OAUTH_CONSUMER_KEY, out error));
            Assert.Equal("40101", error.ERROR_CODE);
        }

        [Fact]
        public void CategoriesAndMethods()
        {
            ErrorType error;
            Assert.True(MethodManager.AddCategory(new MethodCategoryInfo { CATEGORY_CD = "dc", CATEGORY_NAME = "Cat", CATEGORY_ORDER = "1" }, out error));
            Assert.True(MethodManager.ModifyCategory(new MethodCategoryInfo { CATEGORY_CD = "dc", CATEGORY_NAME = "Cat 2", CATEGORY_ORDER = "2" }, out error));
            Assert.Equal("Cat 2", MethodManager.GetCategory("dc").CATEGORY_NAME);

            Assert.True(MethodManager.Add(new MethodInfo { METHOD_NAME = "data.m2", METHOD_TEXT = "t", METHOD_ORDER = "2", USED_YN = 'N', CATEGORY_CD = "dc" }, out error));
            Assert.True(MethodManager.Add(new MethodInfo { METHOD_NAME = "data.m1", METHOD_TEXT = "t", METHOD_ORDER = "1", USED_YN = 'Y', CATEGORY_CD = "dc" }, out error));
            // The same name in upper case is refused, so method names clash regardless of case.
            Assert.False(MethodManager.Add(new MethodInfo { METHOD_NAME = "DATA.M1", METHOD_TEXT = "t", METHOD_ORDER = "1", USED_YN = 'Y', CATEGORY_CD = "dc" }, out error));
            Assert.True(MethodManager.Mod(new MethodInfo { METHOD_NAME = "data.m1", METHOD_TEXT = "text", METHOD_DESC = "<b>d</b>", METHOD_ORDER = "1", USED_YN = 'Y' }, out error));
            Assert.Equal("text", MethodManager.GetMethod("data.m1").METHOD_TEXT);

            // the used_yn filter, and the order by METHOD_ORDER
            Assert.Contains(MethodManager.GetMethods("Y"), m => m.METHOD_NAME == "data.m1");
            // With "Y" only used methods are listed. "A" and "" both bring back the unused
            // data.m2.
            Assert.DoesNotContain(MethodManager.GetMethods("Y"), m => m.METHOD_NAME == "data.m2");
            Assert.Contains(MethodManager.GetMethods("A"), m => m.METHOD_NAME == "data.m2");
            // Filtering by dc leaves only this test's two methods, whatever other tests have
            // added, so the exact order can be compared.
            var mine = MethodManager.GetMethods("").Where(m => m.CATEGORY_CD == "dc").Select(m => m.METHOD_NAME).ToList();
            Assert.Equal(new[] { "data.m1", "data.m2" }, mine);

            Assert.True(MethodManager.Delete("data.m2", out error));
            Assert.Null(MethodManager.GetMethod("data.m2"));

            // deleting a category deletes its methods
            Assert.True(MethodManager.DeleteCategory("dc", out error));
            // data.m1 was never deleted on its own, so its absence shows the category delete
            // removed it with the category.
            Assert.Null(MethodManager.GetMethod("data.m1"));
            Assert.DoesNotContain(MethodManager.GetCategories(), c => c.CATEGORY_CD == "dc");
        }

        [Fact]
        public void Arguments()
        {
            ErrorType error;
            Assert.True(MethodManager.AddSignArgument(new MethodSignArgumentInfo { METHOD_NAME = "data.args", ARGUMENT_NAME = "b_arg", ARGUMENT_DATATYPE = "string" }, out error));
            Assert.True(MethodManager.AddSignArgument(new MethodSignArgumentInfo { METHOD_NAME = "data.args", ARGUMENT_NAME = "a_arg", ARGUMENT_DATATYPE = "long" }, out error));
            // A second signed a_arg on the same method is refused. The unsigned a_arg on the next
            // line is accepted, so signed and unsigned names are checked separately.
            Assert.False(MethodManager.AddSignArgument(new MethodSignArgumentInfo { METHOD_NAME = "data.args", ARGUMENT_NAME = "a_arg", ARGUMENT_DATATYPE = "long" }, out error));
            Assert.True(MethodManager.AddUnSignArgument(new MethodUnSignArgumentInfo { METHOD_NAME = "data.args", ARGUMENT_NAME = "a_arg", ARGUMENT_DATATYPE = "string" }, out error));

            Assert.Equal(new[] { "a_arg", "b_arg" }, MethodManager.GetSignArguments("data.args").Select(a => a.ARGUMENT_NAME).ToArray());
            Assert.Single(MethodManager.GetUnSignArguments("data.args"));

            // The delete names B_ARG in upper case and still removes b_arg, so argument names
            // match regardless of case.
            Assert.True(MethodManager.DeleteSignArgument("data.args", "B_ARG", out error));
            Assert.True(MethodManager.DeleteUnSignArgument("data.args", "a_arg", out error));
            // Deleting an unsigned argument that is already gone returns false.
            Assert.False(MethodManager.DeleteUnSignArgument("data.args", "a_arg", out error));
            Assert.Single(MethodManager.GetSignArguments("data.args"));
            Assert.Empty(MethodManager.GetUnSignArguments("data.args"));
        }

        [Fact]
        public void MethodsInLevel()
        {
            ErrorType error;
            Assert.True(ConsumerManager.InsertConsumerLevel(new ConsumerLevelInfo { CONSUMER_LEVEL = "lv3", CONSUMER_LEVEL_NAME = "Three" }, out error));
            ConsumerInfo c = NewConsumer("Level consumer", "lv3");
            Assert.True(ConsumerManager.ConsumerRegister(c, out error));

            // Each save replaces the level's whole method set: after {a, b} then {b, c}, only b
            // and c remain, so lvl.a is gone.
            Assert.True(ConsumerManager.SaveMethodsToConsumerLevel("lv3", new[] { "lvl.a", "lvl.b" }, out error));
            Assert.True(ConsumerManager.SaveMethodsToConsumerLevel("lv3", new[] { "lvl.b", "lvl.c" }, out error));
            Assert.Equal(new[] { "lvl.b", "lvl.c" }, ConsumerManager.GetMethodsInConsumerLevel("lv3").Select(m => m.API_METHOD).OrderBy(m => m).ToArray());

            // the level check goes by the consumer key's level and ignores case
            Assert.True(ConsumerManager.ContainsMethodInConsumerLevel(c.OAUTH_CONSUMER_KEY, "LVL.B"));
            // lvl.a was dropped by the second save. An unknown consumer key on the next line also
            // gives false rather than an exception.
            Assert.False(ConsumerManager.ContainsMethodInConsumerLevel(c.OAUTH_CONSUMER_KEY, "lvl.a"));
            Assert.False(ConsumerManager.ContainsMethodInConsumerLevel("no such key", "lvl.b"));

            // deleting the level deletes its method mappings
            Assert.True(ConsumerManager.DeleteConsumerLevel("lv3", out error));
            // The mappings saved above are not deleted on their own, so this empty list shows they
            // went with the level.
            Assert.Empty(ConsumerManager.GetMethodsInConsumerLevel("lv3"));
        }

        [Fact]
        public void Documents()
        {
            ErrorType error;
            DocumentInfo doc = new DocumentInfo { DOC_CD = "data.doc", DOC_SUBJECT = "Subject", DOC_AUTHOR = "me", DOC_DATETIME = new System.DateTime(2026, 1, 2, 3, 4, 5), DOC_BODY = "<p>body</p>" };
            Assert.True(DocumentManager.Add(doc, out error));
            // Adding the same DOC_CD a second time is refused.
            Assert.False(DocumentManager.Add(doc, out error));
            Assert.Equal(new System.DateTime(2026, 1, 2, 3, 4, 5), DocumentManager.Get("data.doc").DOC_DATETIME);
            doc.DOC_BODY = "<p>new</p>";
            // Modify is matched by DOC_CD and overwrites DOC_BODY, which the next Get reads back.
            Assert.True(DocumentManager.Modify(doc, out error));
            Assert.Equal("<p>new</p>", DocumentManager.Get("data.doc").DOC_BODY);
            Assert.Contains(DocumentManager.List(), d => d.DOC_CD == "data.doc");
            Assert.True(DocumentManager.Delete("data.doc", out error));
            Assert.Null(DocumentManager.Get("data.doc"));
            // Deleting a document that no longer exists returns false.
            Assert.False(DocumentManager.Delete("data.doc", out error));
        }

        [Fact]
        public void OAuthTokenWindows()
        {
            // REQUEST_TOKEN_TIMEOUT 10 and AUTHORIZE_TOKEN_TIMEOUT 30 minutes (App.config)
            ErrorType error;
            // Request and authorize times are seconds before now: the request window is 600
            // seconds and the authorize window is 1800. The consumer's level lv4 is never created,
            // and registration still succeeds.
            ConsumerInfo c = NewConsumer("Token consumer", "lv4");
            Assert.True(ConsumerManager.ConsumerRegister(c, out error));
            long now = StringHelper.GetTimeStemp();
            // t1 is requested 3000 seconds ago, with no authorize time, and comes back
            // unauthorized, with status 0.
            AuthorizeTokenInfo first = ConsumerManager.RequestToken(c.OAUTH_CONSUMER_KEY, Token(c, "t1", now - 3000, 0), out error);
            Assert.Equal("t1", first.OAUTH_TOKEN);
            Assert.Equal(0, first.OAUTH_TOKEN_STATUS);
            // a request dated before the stored one is refused
            Assert.Null(ConsumerManager.RequestToken(c.OAUTH_CONSUMER_KEY, Token(c, "t0", now - 3100, 0), out error));
            // t0 is dated now-3100, 100 seconds before t1's stored request, so it gets null and
            // code 40105.
            Assert.Equal("40105", error.ERROR_CODE);

            // a new request within the request window keeps the token
            Assert.Equal("t1", ConsumerManager.RequestToken(c.OAUTH_CONSUMER_KEY, Token(c, "t2", now - 2500, 0), out error).OAUTH_TOKEN);
            // authorizing more than 10 minutes after the request is refused
            Assert.Null(ConsumerManager.AuthorizeToken(Token(c, "t1", 0, now - 3000 + 601), out error));
            Assert.Equal("40103", error.ERROR_CODE);
            // past the window a request replaces the token
            Assert.Equal("t3", ConsumerManager.RequestToken(c.OAUTH_CONSUMER_KEY, Token(c, "t3", now - 2000, 0), out error).OAUTH_TOKEN);
            // authorizing within it succeeds, but an unknown token does not
            Assert.Null(ConsumerManager.AuthorizeToken(Token(c, "t1", 0, now - 1900), out error));
            // t3 was requested at now-2000 and is authorized at now-1900, 100 seconds later, so
            // its status becomes 1. The line above shows that t1, now replaced, can no longer be
            // authorized.
            Assert.Equal(1, ConsumerManager.AuthorizeToken(Token(c, "t3", 0, now - 1900), out error).OAUTH_TOKEN_STATUS);
            // an authorized token is kept by a new request within the authorize window
            Assert.Equal("t3", ConsumerManager.RequestToken(c.OAUTH_CONSUMER_KEY, Token(c, "t4", now - 1800, 0), out error).OAUTH_TOKEN);
            // authorized 1900 seconds ago: past the 30 minutes, so the check fails and unauthorizes it
            Assert.False(ConsumerManager.ChkOAuthToken(c.OAUTH_CONSUMER_KEY, "t3"));
            // A second check still fails, because the first one unauthorized t3 rather than only
            // reporting the timeout.
            Assert.False(ConsumerManager.ChkOAuthToken(c.OAUTH_CONSUMER_KEY, "t3"));

            // t3 is unauthorized now, and this request is 1940 seconds after its request, past the
            // 600-second window, so t5 replaces it. Authorizing 30 seconds later and checking
            // within the window both succeed.
            Assert.Equal("t5", ConsumerManager.RequestToken(c.OAUTH_CONSUMER_KEY, Token(c, "t5", now - 60, 0), out error).OAUTH_TOKEN);
            Assert.Equal(1, ConsumerManager.AuthorizeToken(Token(c, "t5", 0, now - 30), out error).OAUTH_TOKEN_STATUS);
            Assert.True(ConsumerManager.ChkOAuthToken(c.OAUTH_CONSUMER_KEY, "t5"));

            // the exchange gives a new authorized token and secret, once
            AuthorizeTokenInfo access = ConsumerManager.ExchangeAccessToken("t5", "secret-t5");
            // The exchange is matched by the request token and secret (secret-t5, from Token). It
            // issues a different token that passes the check, and a second exchange of t5 gives
            // null.
            Assert.NotEqual("t5", access.OAUTH_TOKEN);
            Assert.True(ConsumerManager.ChkOAuthToken(c.OAUTH_CONSUMER_KEY, access.OAUTH_TOKEN));
            Assert.Null(ConsumerManager.ExchangeAccessToken("t5", "secret-t5"));
        }

        /// <summary>
        /// Builds the token record for a consumer. The secret is always "secret-" plus the token,
        /// which ExchangeAccessToken relies on. Zero marks a timestamp the call under test does not
        /// use.
        /// </summary>
        private static AuthorizeTokenInfo Token(ConsumerInfo c, string token, long request, long authorize)
        {
            return new AuthorizeTokenInfo
            {
                OAUTH_CONSUMER_KEY = c.OAUTH_CONSUMER_KEY, OAUTH_TOKEN = token, OAUTH_TOKEN_SECRET = "secret-" + token,
                OAUTH_TOKEN_REQUEST_TIMESTAMP = request, OAUTH_TOKEN_AUTHORIZE_TIMESTAMP = authorize, OAUTH_NONCE = "n"
            };
        }

        [Fact]
        public void OpenIDUsers()
        {
            ErrorType error;
            UserInfo user = new UserInfo { USER_ID = "uid-data", LOGIN_ID = "alice", LOGIN_PWD = "pw", NICK_NAME = "Alice", EMAIL = "a@a", STATUS = 1 };
            // Register returns non-null on success. A second user with the same LOGIN_ID but a
            // different USER_ID is refused with the message checked on the next line.
            Assert.NotNull(UserManager.Register(user, out error));
            Assert.Null(UserManager.Register(new UserInfo { USER_ID = "uid-2", LOGIN_ID = "alice", LOGIN_PWD = "x", NICK_NAME = "A", EMAIL = "b@b", STATUS = 1 }, out error));
            Assert.Equal("该用户名已经存在", error.ERROR_MESSAGE);
            // ValidateUser checks login id and password together. GetUserIdByLoginId maps the
            // login id back to the USER_ID given at registration.
            Assert.True(UserManager.ValidateUser("alice", "pw"));
            Assert.False(UserManager.ValidateUser("alice", "wrong"));
            Assert.Equal("uid-data", UserManager.GetUserIdByLoginId("alice"));

            long now = StringHelper.GetTimeStemp();
            UserTokenInfo token = new UserTokenInfo { USER_ID = "uid-data", USER_TOKEN = "ut1", USER_TOKEN_SECRET = "us1", USER_TOKEN_STATUS = 0, USER_TOKEN_TIMESTAMP = now - 2000 };
            // The token is requested with status 0, so GetToken finds no open token for the user
            // until it is authorized.
            Assert.NotNull(UserManager.RequestToken(token, out error));
            // not yet authorized: no open token
            Assert.Null(UserManager.GetToken("uid-data", out error));

            // authorized with a timestamp past the 30 minute window: GetToken refuses it
            Assert.True(UserManager.AuthorizeToken(new UserTokenInfo { USER_ID = "uid-data", USER_TOKEN = "ut1", USER_TOKEN_SECRET = "us1", USER_TOKEN_TIMESTAMP = now - 1900 }, out error));
            Assert.Null(UserManager.GetToken("uid-data", out error));
            Assert.Equal("User Token Timeout", error.ERROR_MESSAGE);

            // a new request past the window replaces the token; authorizing it opens it
            Assert.Equal("ut2", UserManager.RequestToken(new UserTokenInfo { USER_ID = "uid-data", USER_TOKEN = "ut2", USER_TOKEN_SECRET = "us2", USER_TOKEN_STATUS = 0, USER_TOKEN_TIMESTAMP = now }, out error).USER_TOKEN);
            Assert.True(UserManager.AuthorizeToken(new UserTokenInfo { USER_ID = "uid-data", USER_TOKEN = "ut2", USER_TOKEN_SECRET = "us2", USER_TOKEN_TIMESTAMP = now }, out error));
            Assert.Equal("ut2", UserManager.GetToken("uid-data", out error).USER_TOKEN);
            // The same token with a wrong secret is not authorized. GetTokenSecret still returns
            // us2, so the failed call left the secret unchanged.
            Assert.False(UserManager.AuthorizeToken(new UserTokenInfo { USER_ID = "uid-data", USER_TOKEN = "ut2", USER_TOKEN_SECRET = "bad", USER_TOKEN_TIMESTAMP = now }, out error));
            Assert.Equal("us2", UserManager.GetTokenSecret("uid-data", "ut2"));

            // User info is returned only for a matching user and token pair. A token the user does
            // not hold gives null.
            VUserInfo info = UserManager.GetUserInfo("uid-data", "ut2");
            Assert.Equal("Alice", info.NICK_NAME);
            Assert.Null(UserManager.GetUserInfo("uid-data", "other"));
        }
    }
}
