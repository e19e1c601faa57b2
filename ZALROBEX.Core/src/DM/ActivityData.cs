/*
 * Holds one activity's type, optional start and end times, integer status and optional shift time.
 */
using System;

namespace ZALROBEX.Core.DM
{
    public class ActivityData
    {
        public string Type { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int Status { get; set; }
        public int? ShiftTime { get; set; }
    }
}
