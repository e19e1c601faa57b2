/*
 * Records why a route checkpoint was skipped: activity, route checkpoint and checkpoint ids,
 * checkpoint name, reason id and text, and a description.
 */
namespace ZALROBEX.Core.DM
{
    public class SkipReason
    {
        public int Activity_ID { get; set; }
        public long RouteCheckPointID { get; set; }
        public long SkipReasonID { get; set; }
        public string SkipReasonText { get; set; }
        public int CheckPointID { get; set; }
        public string CheckPointName { get; set; }
        public string Description { get; set; }
    }
}
