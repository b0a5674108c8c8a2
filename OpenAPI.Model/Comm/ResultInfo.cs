/*
 * Holds an operation's outcome as a flag, a code, a description and an untyped ArrayList payload,
 * each set through a public property.
 */
using System.Collections;

namespace OpenAPI.Model.Comm
{
    public class ResultInfo
    {
        /// <summary>
        /// FLAG starts false, and CODE, DESC and DATA start null until assigned, so readers must
        /// allow for a null DATA.
        /// </summary>
        private bool flag = false;
        private string code, desc;
        private ArrayList data;

        #region "Property"

        public bool FLAG
        {
            get { return flag; }
            set { flag = value; }
        }

        public string CODE
        {
            get { return code; }
            set { code = value; }
        }

        public string DESC
        {
            get { return desc; }
            set { desc = value; }
        }

        public ArrayList DATA
        {
            get { return data; }
            set { data = value; }
        }

        #endregion "Property"
    }
}
