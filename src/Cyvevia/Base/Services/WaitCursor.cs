using System;
using System.Collections.Generic;
using log4net;

namespace Cyvevia.Base.Services
{
    /// <summary>
    /// Shows the wait cursor while any tracked piece of work is running.
    /// </summary>
    public class WaitCursor
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(WaitCursor));
        private readonly HashSet<Guid> running = new HashSet<Guid>();

        public static WaitCursor Instance { get; } = new WaitCursor();

        /// <summary>
        /// Starts a piece of work and returns its id for Finished; reason and source only go to the log.
        /// </summary>
        public Guid StartTracking(string reason = null, object source = null)
        {
            var id = Guid.NewGuid();
            Log.DebugFormat("Wait {0} started by {1}: {2}", id, source, reason);
            lock (running)
                running.Add(id);
            ShowState();
            return id;
        }

        public void Finished(Guid id)
        {
            lock (running)
                running.Remove(id);
            ShowState();
        }

        private void ShowState()
        {
            if (WpfApplication.IsLoaded)
                WpfApplication.SetWaitCursor(() => { lock (running) return running.Count > 0; });
        }
    }
}
