/*
 * Report request that keeps ContentRequest's save without a filter.
 */
using BusinessLogic.Documents;

namespace BusinessLogic.Request
{
    public class ReportRequest : ContentRequest
    {
        public ReportRequest(Document document)
            : base(document)
        {
        }
    }
}
