using System.Diagnostics;
using ZALROBEX.Core.DM;

namespace ZALROBEX.Core.Helper
{
    /// <summary>
    /// Times a piece of work for the debug log. Stop does not reset, so each Stop after one Start
    /// logs the time since that Start.
    /// </summary>
    public class StopWatch
    {
        static readonly Stopwatch watch = new Stopwatch();

        public static void Start()
        {
            watch.Restart();
        }

        /// <summary>
        /// format holds {0} for the elapsed milliseconds.
        /// </summary>
        public static void Stop(IContext context, string format)
        {
            context.LogDebug(format, watch.ElapsedMilliseconds);
        }
    }
}
