using System;
using Cyvevia.Base.Services.DialogService.DialogProvider.Factory;

namespace Cyvevia.Bureau.Base.Services.Dialogs.Model
{
    /// <summary>
    /// Shows a ready view in a modal window, made by the dialog factory's current maker.
    /// </summary>
    public static class DialogWorkspace
    {
        /// <summary>
        /// OK is refused while validate returns false, Cancel while canCancel does (null accepts).
        /// Returns true for OK, false for Cancel, null when the window was closed otherwise.
        /// </summary>
        public static bool? ShowView(object view, DialogOptions options, Func<bool> validate, Func<bool> canCancel)
        {
            return DialogFactory.Maker.ShowView(view, options, validate, canCancel);
        }
    }
}
