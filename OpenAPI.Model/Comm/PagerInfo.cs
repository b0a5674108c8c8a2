/*
 * Carries paging figures for a result set: total records, total pages, current page, page size and
 * the count on the current page. Each property is a plain get/set over its own field, with nothing
 * computed or checked here, so whoever fills it must keep the figures consistent.
 */
namespace OpenAPI.Model.Comm
{
    public class PagerInfo
    {
        /// <summary>
        /// Every backing field starts at zero until set.
        /// </summary>
        int recordCount;
        /// <summary>
        /// 记录总数
        /// </summary>
        public int RECORD_COUNT
        {
            get { return recordCount; }
            set { recordCount = value; }
        }

        int pageCount;
        /// <summary>
        /// 总页数
        /// </summary>
        public int PAGE_COUNT
        {
            get { return pageCount; }
            set { pageCount = value; }
        }
        int currentPage;
        /// <summary>
        /// 当前页
        /// </summary>
        public int CURRENT_PAGE
        {
            get { return currentPage; }
            set { currentPage = value; }
        }
        int pageSize;
        /// <summary>
        /// 每页记录条数
        /// </summary>
        public int PAGE_SIZE
        {
            get { return pageSize; }
            set { pageSize = value; }
        }

        int pageIn;
        /// <summary>
        /// 当前页的记录数
        /// </summary>
        public int PAGE_IN
        {
            get { return pageIn; }
            set { pageIn = value; }
        }
    }
}
