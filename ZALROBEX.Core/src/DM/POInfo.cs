/*
 * Holds an update time and an integer level.
 */
using System;

namespace ZALROBEX.Core.DM
{
    public class POInfo
    {
        public DateTime DateUpdated { get; set; }
        public int Level { get; set; }
    }
}
