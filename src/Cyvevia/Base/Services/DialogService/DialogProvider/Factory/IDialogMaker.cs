using System;
using WorkspaceOptions = Cyvevia.Bureau.Base.Services.Dialogs.Model.DialogOptions;

namespace Cyvevia.Base.Services.DialogService.DialogProvider.Factory
{
    /// <summary>
    /// Makes and shows the dialogs that MessageBox, ShowDialogDefault and DialogWorkspace ask for.
    /// </summary>
    public interface IDialogMaker
    {
        /// <summary>
        /// Shows a message box and returns true for OK or Yes. doThisForAll is null for a box without
        /// the "do this for all items" check box; otherwise it comes in as the box's first state and
        /// goes out as the state the user left.
        /// </summary>
        bool ShowMessage(string message, string caption, DialogServiceIconEnum icon, DialogButtons buttons, bool defaultIsYesOrOk, ref bool? doThisForAll);

        /// <summary>
        /// Shows a modal window with a view of viewType whose DataContext is viewModel, OK (or Save) and
        /// Cancel running its commands, until the view model raises CloseRequest.
        /// </summary>
        void ShowDialog(Type viewType, object viewModel, DialogOptions options);

        /// <summary>
        /// Shows the view in a modal window with OK and Cancel; OK is refused while validate returns false
        /// and Cancel while canCancel does (null accepts). Returns true for OK.
        /// </summary>
        bool? ShowView(object view, WorkspaceOptions options, Func<bool> validate, Func<bool> canCancel);
    }
}
