/*
 * Runs the site's MVC controllers in process against a fake request, checking their views, JSON
 * results, session entries and redirects. TestSite.Request starts each request from a method, a
 * query string and a form body. Its return value, passed back as the last argument, carries a
 * session over to the next request, which the captcha logon flow needs. Helpers here put a user
 * type into the session, call an action through TestSite.Invoke, and read the outcome with
 * TestSite.Json for posted forms or as a ViewResult for pages. The access checks shown answer 401
 * when the manager pages are reached with no session user or with a consumer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using OpenAPI.BLL.API;
using OpenAPI.BLL.OAuth;
using OpenAPI.Model.API;
using OpenAPI.Model.Comm;
using OpenAPI.Model.OAuth;
using OpenAPI.Web.Mvc.Controllers;
using Xunit;

namespace OpenAPI.Tests
{
    /// <summary>
    /// The screens' actions through their controllers, filters and selectors.
    /// </summary>
    public class SiteTests
    {
        /// <summary>
        /// Writes the same string into USER_TYPE and USER_NAME. The access checks shown here read
        /// only the type, either Manager or Consumer.
        /// </summary>
        private static void SignIn(string type)
        {
            // This writes into the session of whatever request TestSite.Request set up last, so it
            // must come after that call.
            HttpContext.Current.Session["USER_TYPE"] = type;
            HttpContext.Current.Session["USER_NAME"] = type;
        }

        /// <summary>
        /// Posts a form as a signed-in manager and turns the action's result into a ResultInfo.
        /// FLAG is read for success and DESC for the validation message.
        /// </summary>
        private static ResultInfo Post(Controller controller, string action, string form)
        {
            TestSite.Request("POST", "", form);
            SignIn("Manager");
            return TestSite.Json(TestSite.Invoke(controller, action));
        }

        /// <summary>
        /// Loads a page as a signed-in manager. When the result is not a ViewResult,
        /// TestSite.Describe's text becomes the assertion message.
        /// </summary>
        private static ViewResult Get(Controller controller, string action, string id = null)
        {
            TestSite.Request("GET", "", "");
            SignIn("Manager");
            ActionResult result = TestSite.Invoke(controller, action, id);
            Assert.True(result is ViewResult, TestSite.Describe(result));
            return (ViewResult)result;
        }

        [Fact]
        public void HomePages()
        {
            TestSite.Request("GET", "", "");
            // Index is expected to put its greeting into ViewData["Message"]. The API action needs
            // only to return a view.
            Assert.Equal("Welcome to Fabrikam Open API !", ((ViewResult)TestSite.Invoke(new HomeController(), "Index")).ViewData["Message"]);
            Assert.IsType<ViewResult>(TestSite.Invoke(new HomeController(), "API"));
        }

        /// <summary>
        /// Asks for the captcha image in this session and answers with the code it drew.
        /// </summary>
        private static string LogOn(string user, string password, bool manager, string query = "")
        {
            // The captcha code is stored in the session of this GET, so the POST below passes the
            // same session back to be judged against it.
            var session = TestSite.Request("GET", "", "");
            AccountController account = new AccountController();
            ActionResult image = TestSite.Invoke(account, "ValidateCode");
            // Running the image result draws the PNG and leaves the code it drew in
            // Session["ValidateCode"].
            image.ExecuteResult(account.ControllerContext);
            Assert.Equal("image/png", HttpContext.Current.Response.ContentType);
            string code = (string)HttpContext.Current.Session["ValidateCode"];

            // The code is sent upper-cased, so this logon passes only if the check does not depend
            // on case.
            TestSite.Request("POST", query, "txtUSER_ID=" + user + "&txtPASSWORD=" + password + "&txtAUTH_CODE=" + code.ToUpper()
                + (manager ? "&chkMANAGER=true&chkMANAGER=false" : "&chkMANAGER=false"), session);
            ActionResult result = TestSite.Invoke(new AccountController(), "LogOn");
            ViewResult view = result as ViewResult;
            // Null means the logon passed. Otherwise the Error view's message is returned, so
            // callers can compare it.
            return view != null && view.ViewName == "Error" ? (string)view.ViewData["ErrorMessage"] : null;
        }

        [Fact]
        public void LogOnAndOff()
        {
            // The ReturnUrl points to another host, so the redirect goes to "/" instead of
            // following it.
            Assert.Null(LogOn("admin", "admin", true, "ReturnUrl=http%3a%2f%2fother.example%2f"));
            Assert.Equal("Manager", HttpContext.Current.Session["USER_TYPE"]);
            Assert.Equal("/", HttpContext.Current.Response.RedirectLocation);

            ErrorType error;
            // The level "x" is never created, and registration still succeeds. A consumer logs on
            // with its key as user name and its secret as password.
            ConsumerInfo c = new ConsumerInfo { OAUTH_CONSUMER_KEY = "logonkey", OAUTH_CONSUMER_SECRET = "logonsecret", CONSUMER_REQUEST_URL = "r", CONSUMER_CALLBACK_URL = "c", CONSUMER_NAME = "Logon consumer", CONSUMER_EMAIL = "e", CONSUMER_LEVEL = "x", CONSUMER_STATUS = 1 };
            Assert.True(ConsumerManager.ConsumerRegister(c, out error));
            Assert.Null(LogOn("logonkey", "logonsecret", false, "ReturnUrl=%2fAPI%2fTest"));
            // A local ReturnUrl is followed, and the session takes the consumer's type and its
            // CONSUMER_NAME.
            Assert.Equal("/API/Test", HttpContext.Current.Response.RedirectLocation);
            Assert.Equal("Consumer", HttpContext.Current.Session["USER_TYPE"]);
            Assert.Equal("Logon consumer", HttpContext.Current.Session["USER_NAME"]);

            TestSite.Invoke(new AccountController(), "LogOff");
            // LogOff clears at least USER_NAME from the session.
            Assert.Null(HttpContext.Current.Session["USER_NAME"]);
        }

        [Fact]
        public void LogOnErrors()
        {
            // An empty user name is caught before the captcha and the credentials are checked.
            Assert.Equal("User Name、Password不能空", LogOn("", "admin", true));
            Assert.Equal("User Name、Password不正确", LogOn("admin", "wrong", true));
            // Right manager credentials with chkMANAGER false are looked up as a consumer, and
            // they fail with the same message as a wrong password.
            Assert.Equal("User Name、Password不正确", LogOn("admin", "admin", false));
        }

        [Fact]
        public void WrongCodeAndNoSession()
        {
            var session = TestSite.Request("GET", "", "");
            HttpContext.Current.Session["ValidateCode"] = "abcd";
            // The stored code is set by hand to abcd and the answer abce differs in one letter, so
            // LogOn shows the Error view and no user is signed in.
            TestSite.Request("POST", "", "txtUSER_ID=admin&txtPASSWORD=admin&txtAUTH_CODE=abce&chkMANAGER=true", session);
            Assert.Equal("Error: Validate Code输入不正确", TestSite.Describe(TestSite.Invoke(new AccountController(), "LogOn")));
            Assert.Null(HttpContext.Current.Session["USER_NAME"]);
            // a code serves one attempt
            HttpContext.Current.Session["ValidateCode"] = "abcd";
            // The code is correct but the password is not. The next post gives the right password
            // with the same code and is refused on the code, so the first attempt used it up.
            TestSite.Request("POST", "", "txtUSER_ID=admin&txtPASSWORD=wrong&txtAUTH_CODE=abcd&chkMANAGER=true", session);
            Assert.Equal("Error: User Name、Password不正确", TestSite.Describe(TestSite.Invoke(new AccountController(), "LogOn")));
            TestSite.Request("POST", "", "txtUSER_ID=admin&txtPASSWORD=admin&txtAUTH_CODE=abcd&chkMANAGER=true", session);
            Assert.Equal("Error: Validate Code输入不正确", TestSite.Describe(TestSite.Invoke(new AccountController(), "LogOn")));

            // manager pages answer 401 to no session and to a consumer session
            TestSite.Request("GET", "", "");
            // A fresh request has no session user, so the consumer list answers 401.
            Assert.IsType<HttpUnauthorizedResult>(TestSite.Invoke(new ConsumerController(), "ConsumerList"));
            TestSite.Request("GET", "", "");
            SignIn("Consumer");
            Assert.IsType<HttpUnauthorizedResult>(TestSite.Invoke(new MethodController(), "List"));
            TestSite.Request("GET", "", "");
            // The Document Index page also answers 401 on a fresh request with no manager signed
            // in.
            Assert.IsType<HttpUnauthorizedResult>(TestSite.Invoke(new DocumentController(), "Index", "x"));
        }

        [Fact]
        public void LevelScreens()
        {
            // Both fields are trimmed: a name of one space counts as empty, and " lvs " is stored
            // as lvs, which is the code modified next.
            Assert.Equal("Consumer Level Name Can't Empty", Post(new ConsumerController(), "AjaxConsumerLevelAdd", "consumer_level=%20lvs%20&consumer_level_name=%20").DESC);
            Assert.True(Post(new ConsumerController(), "AjaxConsumerLevelAdd", "consumer_level=%20lvs%20&consumer_level_name=Site").FLAG);
            Assert.True(Post(new ConsumerController(), "AjaxConsumerLevelModify", "consumer_level=lvs&consumer_level_name=Site2&consumer_level_desc=d").FLAG);
            Assert.Equal("Site2", ((ConsumerLevelInfo)Get(new ConsumerController(), "ConsumerLevelModify", "lvs").Model).CONSUMER_LEVEL_NAME);
            Assert.Contains((IList<ConsumerLevelInfo>)Get(new ConsumerController(), "ConsumerLevelList").ViewData["ConsumerLevels"], l => l.CONSUMER_LEVEL == "lvs");
            // The second delete of lvs reports FLAG false.
            Assert.True(Post(new ConsumerController(), "AjaxDeleteConsumerLevel", "consumer_level=lvs").FLAG);
            Assert.False(Post(new ConsumerController(), "AjaxDeleteConsumerLevel", "consumer_level=lvs").FLAG);
        }

        [Fact]
        public void ConsumerScreens()
        {
            // only the first failing check is reported
            Assert.Equal("Consumer Name Can't Empty", Post(new ConsumerController(), "ConsumerRegister", "consumer_request=r").DESC);
            Assert.Equal("Consumer Level Can't Empty", Post(new ConsumerController(), "ConsumerRegister", "consumer_name=n&consumer_request=r&consumer_callback=c").DESC);
            // The key and secret are generated by the action, so the new consumer is found again
            // by its name in the list below.
            Assert.True(Post(new ConsumerController(), "ConsumerRegister", "consumer_name=Screen+consumer&consumer_request=r&consumer_callback=c&consumer_email=e&consumer_level=gold").FLAG);

            ConsumerInfo c = ((IList<ConsumerInfo>)Get(new ConsumerController(), "ConsumerList").ViewData["Consumers"]).Single(x => x.CONSUMER_NAME == "Screen consumer");
            // The generated key is 32 characters long and differs from the secret.
            // ConsumerModify's page loads it again by key.
            Assert.Equal(32, c.OAUTH_CONSUMER_KEY.Length);
            Assert.NotEqual(c.OAUTH_CONSUMER_KEY, c.OAUTH_CONSUMER_SECRET);
            Assert.Equal(c.OAUTH_CONSUMER_SECRET, ((ConsumerInfo)Get(new ConsumerController(), "ConsumerModify", c.OAUTH_CONSUMER_KEY).Model).OAUTH_CONSUMER_SECRET);

            string keys = "oauth_consumer_key=" + c.OAUTH_CONSUMER_KEY + "&oauth_consumer_secret=" + c.OAUTH_CONSUMER_SECRET;
            // Modify posts the key without a secret and is refused before any update.
            Assert.Equal("Consumer Secret Can't Empty", Post(new ConsumerController(), "ConsumerModify", "oauth_consumer_key=" + c.OAUTH_CONSUMER_KEY).DESC);
            Assert.True(Post(new ConsumerController(), "ConsumerModify", keys + "&consumer_name=Screen+2&consumer_request=r&consumer_callback=c&consumer_email=e&consumer_level=silver").FLAG);
            // The posted level silver replaces gold, and GetConsumer reads it back by key and
            // secret.
            Assert.Equal("silver", ConsumerManager.GetConsumer(c.OAUTH_CONSUMER_KEY, c.OAUTH_CONSUMER_SECRET).CONSUMER_LEVEL);
            Assert.True(Post(new ConsumerController(), "DeleteConsumer", keys).FLAG);
            // The consumer is already deleted, so the second delete returns the message instead of
            // FLAG true.
            Assert.Equal("不存在此消费方", Post(new ConsumerController(), "DeleteConsumer", keys).DESC);
        }

        [Fact]
        public void CategoryAndMethodScreens()
        {
            // A category without category_order is refused. Name and code alone are not enough.
            Assert.Equal("Category display order can not empty.", Post(new MethodController(), "AjaxCategoryAdd", "category_cd=sc&category_name=Screen").DESC);
            Assert.True(Post(new MethodController(), "AjaxCategoryAdd", "category_cd=sc&category_name=Screen&category_order=1").FLAG);
            Assert.True(Post(new MethodController(), "AjaxCategoryMod", "category_cd=sc&category_name=Screen+2&category_order=1").FLAG);
            Assert.Equal("Screen 2", ((MethodCategoryInfo)Get(new MethodController(), "CategoryMod", "sc").Model).CATEGORY_NAME);
            Assert.Contains((IList<MethodCategoryInfo>)Get(new MethodController(), "CategoryList").Model, x => x.CATEGORY_CD == "sc");

            // an empty category is reported before an empty name; used_yn keeps its first character
            Assert.Equal("Category code can not empty.", Post(new MethodController(), "AjaxAdd", "method_text=t&used_yn=Y").DESC);
            // used_yn=Yes is stored as 'Y', and No later as 'N', since only the first character is
            // kept.
            Assert.True(Post(new MethodController(), "AjaxAdd", "category_cd=sc&method_name=screen.m&method_text=t&method_order=1&used_yn=Yes&method_desc=%3Cb%3Ed%3C%2Fb%3E").FLAG);
            Assert.Equal('Y', MethodManager.GetMethod("screen.m").USED_YN);
            Assert.True(Post(new MethodController(), "AjaxMod", "category_cd=sc&method_name=screen.m&method_text=t2&method_order=1&used_yn=No").FLAG);
            Assert.Equal('N', ((MethodInfo)Get(new MethodController(), "Mod", "screen.m").Model).USED_YN);
            Assert.Contains((IList<MethodInfo>)Get(new MethodController(), "List").Model, m => m.METHOD_NAME == "screen.m");
            // an empty used_yn throws, and the exception filter answers with the Error view
            TestSite.Request("POST", "", "category_cd=sc&method_name=screen.x&method_text=t&method_order=1&used_yn=");
            SignIn("Manager");
            Assert.StartsWith("Error: ", TestSite.Describe(TestSite.Invoke(new MethodController(), "AjaxAdd")));

            Assert.True(Post(new MethodController(), "AjaxDel", "method_name=screen.m").FLAG);
            // After screen.m is deleted, the category delete succeeds and GetCategory returns
            // null.
            Assert.True(Post(new MethodController(), "AjaxCategoryDel", "category_cd=sc").FLAG);
            Assert.Null(MethodManager.GetCategory("sc"));
        }

        [Fact]
        public void ArgumentScreens()
        {
            // The signed argument lacks a datatype and is refused with that message.
            Assert.Equal("Argument datatype can not empty.", Post(new MethodController(), "AjaxAddSignArgument", "method_name=screen.args&argument_name=A").DESC);
            // " UserId " with spaces (the + signs) is stored trimmed and in lower case as userid,
            // and Key as key. The deletes below use upper case and still find them.
            Assert.True(Post(new MethodController(), "AjaxAddSignArgument", "method_name=screen.args&argument_name=+UserId+&argument_datatype=string").FLAG);
            Assert.True(Post(new MethodController(), "AjaxAddUnSignArgument", "method_name=screen.args&argument_name=Key&argument_datatype=string").FLAG);
            Assert.Equal("userid", ((IList<MethodSignArgumentInfo>)Get(new MethodController(), "SignArguments", "screen.args").ViewData["SignArguments"]).Single().ARGUMENT_NAME);
            Assert.Equal("key", ((IList<MethodUnSignArgumentInfo>)Get(new MethodController(), "UnSignArguments", "screen.args").ViewData["UnSignArguments"]).Single().ARGUMENT_NAME);

            Assert.True(Post(new MethodController(), "AjaxDeleteSignArgument", "method_name=screen.args&argument_name=USERID").FLAG);
            Assert.True(Post(new MethodController(), "AjaxDeleteUnSignArgument", "method_name=screen.args&argument_name=KEY").FLAG);
            Assert.Empty(MethodManager.GetSignArguments("screen.args"));
            Assert.Empty(MethodManager.GetUnSignArguments("screen.args"));
        }

        [Fact]
        public void MethodsOfALevelPopUp()
        {
            ErrorType error;
            Assert.True(ConsumerManager.InsertConsumerLevel(new ConsumerLevelInfo { CONSUMER_LEVEL = "lvp", CONSUMER_LEVEL_NAME = "Pop" }, out error));
            // Without consumer_level the save is refused before the method list is read.
            Assert.Equal("Consumer level can not empty.", Post(new MethodController(), "AjaxSaveMethodsToLevel", "str_methods=a").DESC);
            // str_methods is split on commas and empty entries are skipped, so "pop.a,,pop.b,"
            // saves exactly two methods.
            Assert.True(Post(new MethodController(), "AjaxSaveMethodsToLevel", "consumer_level=lvp&str_methods=pop.a,,pop.b,").FLAG);

            // The pop-up gives the level as its model, the full method list in
            // ViewData["Methods"], and the level's saved methods in ViewData["SelectedMethods"].
            ViewResult view = Get(new MethodController(), "Pop_MethodInLevel", "lvp");
            Assert.Equal("Pop", ((ConsumerLevelInfo)view.Model).CONSUMER_LEVEL_NAME);
            Assert.NotNull(view.ViewData["Methods"]);
            Assert.Equal(new[] { "pop.a", "pop.b" }, ((IList<MethodInLevelInfo>)view.ViewData["SelectedMethods"]).Select(m => m.API_METHOD).OrderBy(m => m).ToArray());
        }

        [Fact]
        public void DocumentScreens()
        {
            // A document without an author is refused. The next Add succeeds, and a third with the
            // same doc_cd reports FLAG false.
            Assert.Equal("Doc author can't empty.", Post(new DocumentController(), "Add", "doc_cd=sd&doc_subject=s&doc_body=b").DESC);
            Assert.True(Post(new DocumentController(), "Add", "doc_cd=sd&doc_subject=Screen+doc&doc_author=me&doc_body=%3Cp%3Ebody%3C%2Fp%3E").FLAG);
            Assert.False(Post(new DocumentController(), "Add", "doc_cd=sd&doc_subject=Again&doc_author=me&doc_body=b").FLAG);
            Assert.True(Post(new DocumentController(), "Modify", "doc_cd=sd&doc_subject=Screen+doc+2&doc_author=me&doc_body=%3Cp%3Enew%3C%2Fp%3E").FLAG);

            Assert.Contains((IList<DocumentInfo>)Get(new DocumentController(), "List").Model, d => d.DOC_CD == "sd");
            // Index, Pop_DocView and Modify each load the modified document by doc_cd.
            Assert.Equal("<p>new</p>", ((DocumentInfo)Get(new DocumentController(), "Index", "sd").Model).DOC_BODY);
            Assert.Equal("Screen doc 2", ((DocumentInfo)Get(new DocumentController(), "Pop_DocView", "sd").Model).DOC_SUBJECT);
            Assert.Equal("me", ((DocumentInfo)Get(new DocumentController(), "Modify", "sd").Model).DOC_AUTHOR);

            Assert.True(Post(new DocumentController(), "Delete", "doc_cd=sd").FLAG);
            // The second delete names the missing code in its message.
            Assert.Equal("Not exists document[sd]", Post(new DocumentController(), "Delete", "doc_cd=sd").DESC);
        }

        [Fact]
        public void GeneratedMethodDocument()
        {
            ErrorType error;
            // The category c is never created here, and Add still returns true.
            Assert.True(MethodManager.Add(new MethodInfo { METHOD_NAME = "doc.method", METHOD_TEXT = "Doc text", METHOD_DESC = "Doc desc", METHOD_RETURN = "Doc return", METHOD_ORDER = "1", USED_YN = 'Y', CATEGORY_CD = "c" }, out error));
            Assert.True(MethodManager.AddSignArgument(new MethodSignArgumentInfo { METHOD_NAME = "doc.method", ARGUMENT_NAME = "s_one", ARGUMENT_DATATYPE = "long", ARGUMENT_DESC = "first signed" }, out error));
            Assert.True(MethodManager.AddSignArgument(new MethodSignArgumentInfo { METHOD_NAME = "doc.method", ARGUMENT_NAME = "s_two", ARGUMENT_DATATYPE = "string" }, out error));
            Assert.True(MethodManager.AddUnSignArgument(new MethodUnSignArgumentInfo { METHOD_NAME = "doc.method", ARGUMENT_NAME = "u_one", ARGUMENT_DATATYPE = "string", ARGUMENT_VALUE = "v1" }, out error));

            TestSite.Request("GET", "", "");
            SignIn("Consumer");
            // Doc builds a DocumentInfo from the method record, with METHOD_TEXT as its subject. A
            // consumer session is enough to open it.
            DocumentInfo doc = (DocumentInfo)((ViewResult)TestSite.Invoke(new DocumentController(), "Doc", "doc.method")).Model;
            Assert.Equal("Doc text", doc.DOC_SUBJECT);
            foreach (string part in new[] { "doc.method", "Doc desc", "Doc return", "s_one", "first signed", "s_two", "u_one", "v1", "oauth_token" })
            {
                // The body must include the method's name, description and return text, every
                // argument's name, the description and value given, and oauth_token.
                Assert.Contains(part, doc.DOC_BODY);
            }
            // "<@--" must not be left anywhere in the generated body.
            Assert.DoesNotContain("<@--", doc.DOC_BODY);
        }
    }
}
