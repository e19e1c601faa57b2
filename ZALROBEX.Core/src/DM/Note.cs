/*
 * One note: a description with optional created and modified times.
 */
using System;

namespace ZALROBEX.Core.DM
{
    public class Note
    {
        public DateTime? DateCreated { get; set; }
        public DateTime? DateModified { get; set; }
        public string Description { get; set; }
    }
}
