/*
 * Writes a captcha PNG: it picks four characters and stores them in the session before drawing. It
 * then renders them over six grey noise lines on an 80 by 30 white bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web.Mvc;

namespace OpenAPI.Web.Mvc
{
    /// <summary>
    /// The log-on captcha: draws a short random lower-case code, keeps it in
    /// Session["ValidateCode"] for DoLogOn and writes it as a PNG image.
    /// </summary>
    public class ImageResult : ActionResult
    {
        /// <summary>
        /// Contains no i, l, o, 0 or 1; with 31 characters, a four-character code has 31^4 =
        /// 923,521 possible values.
        /// </summary>
        private const string chars = "abcdefghjkmnpqrstuvwxyz23456789";

        public override void ExecuteResult(ControllerContext context)
        {
            Random random = new Random();
            char[] code = new char[4];
            for (int i = 0; i < code.Length; i++)
            {
                code[i] = chars[random.Next(chars.Length)];
            }
            // Stored before drawing, so the session holds exactly the text that is shown; each new
            // image replaces any earlier code.
            context.HttpContext.Session["ValidateCode"] = new string(code);

            using (Bitmap image = new Bitmap(80, 30))
            using (Graphics g = Graphics.FromImage(image))
            using (Font font = new Font(FontFamily.GenericSansSerif, 16, FontStyle.Bold))
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                g.Clear(Color.White);
                for (int i = 0; i < 6; i++)
                {
                    g.DrawLine(Pens.LightGray, random.Next(80), random.Next(30), random.Next(80), random.Next(30));
                }
                g.DrawString(new string(code), font, Brushes.DarkBlue, 4, 2);
                image.Save(stream, ImageFormat.Png);

                context.HttpContext.Response.ContentType = "image/png";
                context.HttpContext.Response.BinaryWrite(stream.ToArray());
            }
        }
    }
}
