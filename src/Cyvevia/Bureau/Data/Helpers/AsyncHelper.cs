using System;
using System.Threading.Tasks;
using Cyvevia.Base.Services;

namespace Cyvevia.Bureau.Data.Helpers
{
    /// <summary>
    /// Runs work on the UI thread from background work.
    /// </summary>
    public static class AsyncHelper
    {
        /// <summary>
        /// Queues the action on the UI dispatcher; the task ends once it has run. Without a WPF
        /// application (tests, Mono) the action runs at once on the calling thread.
        /// </summary>
        public static Task BeginInvoke(Action action)
        {
            if (WpfApplication.IsLoaded)
                return WpfApplication.BeginInvoke(action);
            action();
            return Task.CompletedTask;
        }
    }
}
