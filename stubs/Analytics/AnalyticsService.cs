// Stands in for WK.Analytics.AnalyticsService, the product's usage-analytics service: it accepts each event and
// writes it to the trace listeners instead of sending it.
using System.Diagnostics;

namespace WK.Analytics
{
    public static class AnalyticsService
    {
        /// <summary>
        /// One event: where it happened (e.g. "ExportActivityTask.Do"), who raised it and what came of it (e.g.
        /// "SAVED"), with optional extra data and a value.
        /// </summary>
        public static void SendSingleEvent(string category, string label, string action, string data1, string data2, string data3, int value)
        {
            Trace.WriteLine(string.Join("; ", category, label, action, data1, data2, data3, value), "Analytics");
        }
    }
}
