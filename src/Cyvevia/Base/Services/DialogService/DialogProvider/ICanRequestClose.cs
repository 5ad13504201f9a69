using System;

namespace Cyvevia.Base.Services.DialogService.DialogProvider
{
    /// <summary>
    /// A dialog's view model that closes its window by raising CloseRequest.
    /// </summary>
    public interface ICanRequestClose
    {
        event EventHandler CloseRequest;

        /// <summary>
        /// Asked when the user closes the window from its title bar; false keeps it open.
        /// </summary>
        Func<bool> CanBeClosed { get; set; }

        /// <summary>
        /// Runs once the window has closed.
        /// </summary>
        Action PerformOnClose { get; set; }

        /// <summary>
        /// What ShowDialog returns.
        /// </summary>
        object ReturnedOnClose { get; set; }
    }
}
