/*
 * Serves two GET pages under the HandleError attribute: Index puts a welcome message in
 * ViewData["Message"] before rendering its view, and API simply renders its view.
 */
using System;
using System.Web;
using System.Web.Mvc;

using OpenAPI.Web.Mvc.Filter;

namespace OpenAPI.Web.Mvc.Controllers
{
    [HandleError]
    public class HomeController : Controller
    {
        [HttpGet]
        public ActionResult Index()
        {
            ViewData["Message"] = "Welcome to Fabrikam Open API !";
            return View();
        }

        [HttpGet]
        public ActionResult API()
        {
            return View();
        }

    }
}
