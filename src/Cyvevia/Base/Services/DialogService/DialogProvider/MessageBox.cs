using Cyvevia.Base.Services.DialogService.DialogProvider.Factory;
using Cyvevia.Bureau.Data.Helpers;

namespace Cyvevia.Base.Services.DialogService.DialogProvider
{
    /// <summary>
    /// Message boxes, made by the dialog factory's current maker.
    /// </summary>
    public static class MessageBox
    {
        public enum YesNoDialogResult
        {
            Yes,
            No
        }

        public enum OkCancelDialogResult
        {
            OkBtn,
            CancelBtn
        }

        public static class Ok
        {
            /// <summary>
            /// Shows the message with an OK button. With useAsync it is queued on the UI thread and the
            /// caller goes on at once; otherwise the call returns when the user has closed it.
            /// </summary>
            public static void Show(string message, string caption = "", DialogServiceIconEnum icon = DialogServiceIconEnum.No, bool useAsync = true)
            {
                if (useAsync)
                    AsyncHelper.BeginInvoke(() => Ask(message, caption, icon, DialogButtons.Ok, true));
                else
                    Ask(message, caption, icon, DialogButtons.Ok, true);
            }
        }

        public static class YesNo
        {
            public static YesNoDialogResult Show(string message, string caption, YesNoDialogResult defaultButton, DialogServiceIconEnum icon)
            {
                return Ask(message, caption, icon, DialogButtons.YesNo, defaultButton == YesNoDialogResult.Yes) ? YesNoDialogResult.Yes : YesNoDialogResult.No;
            }

            /// <summary>
            /// Asks with a "do this for all items" check box, ticked at first as doThisForAllChecked says;
            /// doThisForAll tells whether it was ticked when the user answered.
            /// </summary>
            public static YesNoDialogResult ShowWithDoThisForAllItems(out bool doThisForAll, string message, string caption, YesNoDialogResult defaultButton, DialogServiceIconEnum icon, bool doThisForAllChecked)
            {
                bool? checkBox = doThisForAllChecked;
                var yes = DialogFactory.Maker.ShowMessage(message, caption, icon, DialogButtons.YesNo, defaultButton == YesNoDialogResult.Yes, ref checkBox);
                doThisForAll = checkBox == true;
                return yes ? YesNoDialogResult.Yes : YesNoDialogResult.No;
            }

            public static bool UserPressedYes(string message, string caption, YesNoDialogResult defaultButton = YesNoDialogResult.Yes, DialogServiceIconEnum icon = DialogServiceIconEnum.Question)
            {
                return Show(message, caption, defaultButton, icon) == YesNoDialogResult.Yes;
            }

            public static bool UserPressedNo(string message, string caption, YesNoDialogResult defaultButton = YesNoDialogResult.Yes, DialogServiceIconEnum icon = DialogServiceIconEnum.Question)
            {
                return Show(message, caption, defaultButton, icon) == YesNoDialogResult.No;
            }
        }

        public static class OkCancel
        {
            public static OkCancelDialogResult Show(string message, string caption, OkCancelDialogResult defaultButton)
            {
                return Ask(message, caption, DialogServiceIconEnum.Question, DialogButtons.OkCancel, defaultButton == OkCancelDialogResult.OkBtn) ? OkCancelDialogResult.OkBtn : OkCancelDialogResult.CancelBtn;
            }
        }

        private static bool Ask(string message, string caption, DialogServiceIconEnum icon, DialogButtons buttons, bool defaultIsYesOrOk)
        {
            bool? noCheckBox = null;
            return DialogFactory.Maker.ShowMessage(message, caption, icon, buttons, defaultIsYesOrOk, ref noCheckBox);
        }
    }
}
