/*
 * Writes formatted debug log messages under one fixed tag.
 */
using Android.Util;

namespace ZALROBEX.AL
{
    public class D3Log
    {
        public static void Debug(string format, params object[] args)
        {
            Log.Debug("d3mvsoc", format, args);
        }
    }
}
