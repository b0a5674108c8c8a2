using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace Utility
{
    public class StringHelper
    {
        #region Request

        /// <summary>
        /// Named value of the current request (query string, form, cookies or server variables),
        /// "" when absent.
        /// </summary>
        public static string GetRequest(string name)
        {
            return HttpContext.Current.Request[name] ?? "";
        }

        public static string GetPost(string name)
        {
            return HttpContext.Current.Request.Form[name] ?? "";
        }

        public static string GetQuery(string name)
        {
            return HttpContext.Current.Request.QueryString[name] ?? "";
        }

        #endregion

        /// <summary>
        /// MD5 of the UTF-8 text as 32 lower-case hex characters.
        /// </summary>
        public static string GetMd5String(string text)
        {
            StringBuilder hex = new StringBuilder(32);
            using (MD5 md5 = MD5.Create())
            {
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    hex.Append(b.ToString("x2"));
                }
            }
            return hex.ToString();
        }

        public static string GetGuidString()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC, counted as APIHelper.GetTimeStemp counts them.
        /// </summary>
        public static long GetTimeStemp()
        {
            return (long)(DateTime.UtcNow - Convert.ToDateTime("1970-01-01")).TotalSeconds;
        }
    }
}
