using OpenAPI.BLL.OAuth;
using OpenAPI.Model.Comm;
using OpenAPI.Model.OAuth;
using OpenAPI.Web.Mvc.Controllers;
using Xunit;

namespace OpenAPI.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Level()
        {
            TestSite.Init();
            ErrorType error;
            Assert.True(ConsumerManager.InsertConsumerLevel(new ConsumerLevelInfo { CONSUMER_LEVEL = "L1", CONSUMER_LEVEL_NAME = "One" }, out error));
            Assert.Equal("One", ConsumerManager.GetConsumerLevel("l1").CONSUMER_LEVEL_NAME);
        }

        [Fact]
        public void LevelController()
        {
            var s = TestSite.Request("POST", "", "consumer_level=L2&consumer_level_name=Two");
            System.Web.HttpContext.Current.Session["USER_NAME"] = "Manager"; System.Web.HttpContext.Current.Session["USER_TYPE"] = "Manager";
            var r = TestSite.Json(TestSite.Invoke(new ConsumerController(), "AjaxConsumerLevelAdd"));
            Assert.True(r.FLAG, r.DESC);
        }
    }
}
