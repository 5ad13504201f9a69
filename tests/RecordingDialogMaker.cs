/*
 * Serves as the dialog maker in tests: message boxes are answered at once, and their texts are
 * kept in a list the test owns, while dialogs and views throw.
 */
using System;
using System.Collections.Generic;
using Cyvevia.Base.Services.DialogService;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using Cyvevia.Base.Services.DialogService.DialogProvider.Factory;
using WorkspaceOptions = Cyvevia.Bureau.Base.Services.Dialogs.Model.DialogOptions;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Tests
{
    /// <summary>
    /// Answers every message box with OK or Yes and records its text.
    /// </summary>
    public class RecordingDialogMaker : IDialogMaker
    {
        /// <summary>
        /// The caller's own list instance, so the test can read afterwards what was shown.
        /// </summary>
        private readonly List<string> shown;

        public RecordingDialogMaker(List<string> shown)
        {
            this.shown = shown;
        }

        /// <summary>
        /// Returning true answers OK or Yes; doThisForAll is left as it came in.
        /// </summary>
        public bool ShowMessage(string message, string caption, DialogServiceIconEnum icon, DialogButtons buttons, bool defaultIsYesOrOk, ref bool? doThisForAll)
        {
            shown.Add(message);
            return true;
        }

        /// <summary>
        /// Any path that opens a dialog or a view fails the test with NotSupportedException instead
        /// of blocking.
        /// </summary>
        public void ShowDialog(Type viewType, object viewModel, DialogOptions options)
        {
            throw new NotSupportedException();
        }

        public bool? ShowView(object view, WorkspaceOptions options, Func<bool> validate, Func<bool> canCancel)
        {
            throw new NotSupportedException();
        }
    }
}
