/*
 * Builds a throwaway SQLite database and fake ASP.NET requests so controller tests can run outside
 * a web server. The static constructor runs once: it makes a temporary directory, sets the
 * AppDomain data a host would set, and runs the schema script into a new database file. Request
 * turns a verb, query and url-encoded body into HttpContext.Current, with a session that can be
 * carried across calls. Invoke runs a controller action through its filters but keeps the chosen
 * ActionResult instead of rendering it, and Json and Describe unwrap that result for assertions.
 * Test parallelization is off for the assembly, so tests take turns with the shared database and
 * HttpContext.Current.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.SessionState;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OpenAPI.Tests
{
    /// <summary>
    /// A fresh database made from the schema once per test run, and requests handed to the
    /// controllers the way ASP.NET hands them: HttpContext.Current with form, query and session.
    /// </summary>
    public static class TestSite
    {
        /// <summary>
        /// Resolved four levels up from the process's current directory; the schema script is read
        /// relative to it.
        /// </summary>
        public static readonly string Root = Path.GetFullPath("../../../../");

        /// <summary>
        /// Runs once per AppDomain, before the first use of any member, so every test shares the
        /// one database built here.
        /// </summary>
        static TestSite()
        {
            // The "N" format gives 32 hex digits without hyphens, so each run gets a new, empty
            // directory.
            string dir = Path.Combine(Path.GetTempPath(), "openapi-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Connection strings using the |DataDirectory| token resolve into this directory.
            AppDomain.CurrentDomain.SetData("DataDirectory", dir);
            // These keys stand in for what an ASP.NET host sets: a physical application path
            // ending in one slash, and the virtual root.
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/");
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
            using (SqliteConnection con = new SqliteConnection("Data Source=" + Path.Combine(dir, "OpenAPI.sdf")))
            {
                con.Open();
                using (SqliteCommand cmd = con.CreateCommand())
                {
                    // The whole schema script runs as a single command text.
                    cmd.CommandText = File.ReadAllText(Path.Combine(Root, "OpenAPI.Model/db/OpenAPI.sql"));
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Makes sure the database exists before a test touches a manager.
        /// </summary>
        public static void Init()
        {
        }

        /// <summary>
        /// Sets HttpContext.Current to a request; form is url-encoded ("a=1&amp;b=2"). The session
        /// goes on from one request to the next when it is handed back in.
        /// </summary>
        public static HttpSessionStateContainer Request(string verb, string query, string form, HttpSessionStateContainer session = null)
        {
            // Init's body is empty; calling it only forces the static constructor to have run.
            Init();
            // Null query or form become empty strings, giving a raw URL of "/" and a body length
            // of 0.
            HttpContext context = new HttpContext(new WorkerRequest(verb, query ?? "", form ?? ""));
            if (session == null)
            {
                // A new session with a random id, a 20-minute timeout, marked new, in-process and
                // writable.
                session = new HttpSessionStateContainer(Guid.NewGuid().ToString("N"), new SessionStateItemCollection(),
                    new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
            }
            SessionStateUtility.AddHttpSessionStateToContext(context, session);
            HttpContext.Current = context;
            // Handing this back into the next call keeps session values between requests, as a
            // login would need.
            return session;
        }

        /// <summary>
        /// Runs the action through the controller, its filters and selectors, and hands back the
        /// result it chose without rendering it.
        /// </summary>
        public static ActionResult Invoke(Controller controller, string action, string id = null)
        {
            RouteData route = new RouteData();
            // For a class named "UserController", this gives "User".
            route.Values["controller"] = controller.GetType().Name.Replace("Controller", "");
            route.Values["action"] = action;
            if (id != null)
            {
                route.Values["id"] = id;
            }
            CapturingInvoker invoker = new CapturingInvoker();
            // Swapping the invoker keeps action and result filters running but stops the result
            // from executing.
            controller.ActionInvoker = invoker;
            ((IController)controller).Execute(new RequestContext(new HttpContextWrapper(HttpContext.Current), route));
            // Stays null if the pipeline never reaches the result step.
            return invoker.Result;
        }

        /// <summary>
        /// The ResultInfo of a JSON answer.
        /// </summary>
        public static OpenAPI.Model.Comm.ResultInfo Json(ActionResult result)
        {
            JsonResult json = result as JsonResult;
            // Fails the test with the view name and error message when the action chose something
            // other than JSON.
            Assert.True(json != null, "not JSON: " + Describe(result));
            return (OpenAPI.Model.Comm.ResultInfo)json.Data;
        }

        /// <summary>
        /// What a result is, with the Error view's message.
        /// </summary>
        public static string Describe(ActionResult result)
        {
            ViewResult view = result as ViewResult;
            // An Error view yields "Error: " plus its message, a null result "null", and any other
            // result its type name.
            return view == null ? (result == null ? "null" : result.GetType().Name) : view.ViewName + ": " + view.ViewData["ErrorMessage"];
        }

        private class CapturingInvoker : ControllerActionInvoker
        {
            public ActionResult Result;

            /// <summary>
            /// Only records the result; the base class still runs result filters around this call.
            /// </summary>
            protected override void InvokeActionResult(ControllerContext controllerContext, ActionResult actionResult)
            {
                Result = actionResult;
            }
        }

        /// <summary>
        /// Feeds the request data to HttpRequest and discards every response call.
        /// </summary>
        private class WorkerRequest : HttpWorkerRequest
        {
            private readonly string verb, query;
            private readonly byte[] body;

            public WorkerRequest(string verb, string query, string form)
            {
                this.verb = verb;
                this.query = query;
                // The form is sent as UTF-8 bytes, as browsers send url-encoded forms.
                body = Encoding.UTF8.GetBytes(form);
            }

            public override string GetUriPath() { return "/"; }
            public override string GetQueryString() { return query; }
            public override string GetRawUrl() { return query == "" ? "/" : "/?" + query; }
            public override string GetHttpVerbName() { return verb; }
            public override string GetHttpVersion() { return "HTTP/1.1"; }
            public override string GetRemoteAddress() { return "127.0.0.1"; }
            public override int GetRemotePort() { return 40000; }
            public override string GetLocalAddress() { return "127.0.0.1"; }
            public override int GetLocalPort() { return 80; }
            public override string GetServerName() { return "127.0.0.1"; }
            public override string GetAppPath() { return "/"; }
            public override string GetFilePath() { return "/"; }

            public override string GetKnownRequestHeader(int index)
            {
                // The form content type is reported only for POST, so the body of any other verb
                // is not parsed as form fields.
                if (index == HeaderContentType && verb == "POST") return "application/x-www-form-urlencoded";
                if (index == HeaderContentLength) return body.Length.ToString();
                return null;
            }

            public override byte[] GetPreloadedEntityBody() { return body; }
            public override int GetPreloadedEntityBodyLength() { return body.Length; }
            public override int GetTotalEntityBodyLength() { return body.Length; }
            /// <summary>
            /// The whole body is preloaded, so ReadEntityBody has nothing more to return.
            /// </summary>
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }
            public override int ReadEntityBody(byte[] buffer, int size) { return 0; }
            public override void SendStatus(int statusCode, string statusDescription) { }
            public override void SendKnownResponseHeader(int index, string value) { }
            public override void SendUnknownResponseHeader(string name, string value) { }
            public override void SendResponseFromMemory(byte[] data, int length) { }
            public override void SendResponseFromFile(string filename, long offset, long length) { }
            public override void SendResponseFromFile(IntPtr handle, long offset, long length) { }
            public override void FlushResponse(bool finalFlush) { }
            public override void EndOfRequest() { }
        }
    }
}
