using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Cyvevia.Base.Services
{
    /// <summary>
    /// Reaches the running WPF application. Only the methods here touch WPF, and callers ask IsLoaded
    /// first, so their own code still runs where WPF is missing (Mono, tests).
    /// </summary>
    internal static class WpfApplication
    {
        public static bool IsLoaded
        {
            get { return AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "PresentationFramework"); }
        }

        /// <summary>
        /// Queues the action on the application's dispatcher; without an application it runs at once.
        /// </summary>
        public static Task BeginInvoke(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher != null)
                return dispatcher.InvokeAsync(action).Task;
            action();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shows the wait cursor while busy returns true when this runs: at once on the UI thread, else
        /// queued there.
        /// </summary>
        public static void SetWaitCursor(Func<bool> busy)
        {
            var dispatcher = Application.Current?.Dispatcher;
            Action set = () => Mouse.OverrideCursor = busy() ? Cursors.Wait : null;
            if (dispatcher == null)
                return;
            if (dispatcher.CheckAccess())
                set();
            else
                dispatcher.BeginInvoke(set);
        }
    }
}
