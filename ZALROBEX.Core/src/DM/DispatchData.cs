/*
 * Holds one dispatch record: type, status, notes, location section id, description and optional
 * start, end and call-received times.
 */
using ZALROBEX.Core.DAL;
using System;
using System.Collections.Generic;

namespace ZALROBEX.Core.DM
{
    public class DispatchData
    {
        public string Type { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int Status { get; set; }
        public List<Note> Notes { get; set; }
        public int LocationSectionID { get; set; }
        public string Description { get; set; }
        public DateTime? TimeCallReceived { get; set; }

        /// <summary>
        /// Ignores context and returns activityID unchanged, so passing in 42 gives back 42.
        /// </summary>
        public static int GetActivityTypeID(IContext context, int activityID)
        {
            return activityID;
        }

    }
}
