/*
 * Turns the dialog requests of message boxes, view-model dialogs and workspace views into WPF
 * windows. Plain message boxes go to System.Windows.MessageBox. A message with a "do this for all"
 * check box gets a small Yes/No window built here instead. Every window is assembled by NewWindow,
 * which docks a right-aligned button row under the body. NewWindow gives each window the visible,
 * preferably active, window from ActiveWindow as its owner, and falls back to centring on the
 * screen when there is none.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Cyvevia.Bureau.Base.Properties;
using WorkspaceOptions = Cyvevia.Bureau.Base.Services.Dialogs.Model.DialogOptions;

namespace Cyvevia.Base.Services.DialogService.DialogProvider.Factory
{
    /// <summary>
    /// The dialog maker of the running program: WPF message boxes and modal windows, owned by the active
    /// window. Only this class touches WPF.
    /// </summary>
    public class WpfDialogMaker : IDialogMaker
    {
        public bool ShowMessage(string message, string caption, DialogServiceIconEnum icon, DialogButtons buttons, bool defaultIsYesOrOk, ref bool? doThisForAll)
        {
            // With a check-box state the box is always Yes/No, whatever buttons asks for.
            if (doThisForAll != null)
                return ShowWithCheckBox(message, caption, icon, defaultIsYesOrOk, ref doThisForAll);

            // yes and no are the results counted as true and false. For OkCancel they are OK and
            // Cancel, so choosing OK returns true.
            var button = buttons == DialogButtons.YesNo ? MessageBoxButton.YesNo : buttons == DialogButtons.OkCancel ? MessageBoxButton.OKCancel : MessageBoxButton.OK;
            var yes = buttons == DialogButtons.YesNo ? MessageBoxResult.Yes : MessageBoxResult.OK;
            var no = buttons == DialogButtons.YesNo ? MessageBoxResult.No : MessageBoxResult.Cancel;
            // Info and Information both end at the last branch and show the information image.
            var image = icon == DialogServiceIconEnum.No ? MessageBoxImage.None
                : icon == DialogServiceIconEnum.Question ? MessageBoxImage.Question
                : icon == DialogServiceIconEnum.Warning ? MessageBoxImage.Warning
                : icon == DialogServiceIconEnum.Error ? MessageBoxImage.Error : MessageBoxImage.Information;
            var owner = ActiveWindow();
            var result = owner == null
                ? System.Windows.MessageBox.Show(message, caption, button, image, defaultIsYesOrOk ? yes : no)
                : System.Windows.MessageBox.Show(owner, message, caption, button, image, defaultIsYesOrOk ? yes : no);
            // Any result other than yes counts as false.
            return result == yes;
        }

        public void ShowDialog(Type viewType, object viewModel, DialogOptions options)
        {
            // viewType must have a parameterless constructor and derive from FrameworkElement, or
            // this throws.
            var view = (FrameworkElement) Activator.CreateInstance(viewType);
            view.DataContext = viewModel;
            var okCancel = viewModel as ShowDialogDefault.IOkCancelCommands;
            var saveCancel = viewModel as ShowDialogDefault.ISaveCancelCommands;
            var buttons = new StackPanel();
            // The first button reads Save unless the view model has OK/Cancel commands. If it has
            // neither command set, both buttons get a null command and do nothing when clicked.
            AddButton(buttons, okCancel != null ? ResourcesBureauBase.Ok : ResourcesBureauBase.Save, okCancel?.OkCommand ?? saveCancel?.SaveCommand, true);
            AddButton(buttons, ResourcesBureauBase.Cancel, okCancel?.CancelCommand ?? saveCancel?.CancelCommand, false);
            var window = NewWindow(options.DialogTitle, view, buttons, options.Width, options.Height, options.AllowResize);
            window.ShowInTaskbar = options.ShowInTaskBar;
            // Without an owner, the CenterScreen set by NewWindow is kept, since CenterOwner needs
            // an owner.
            if (window.Owner != null)
                window.WindowStartupLocation = options.WindowStartupLocation;

            var closable = viewModel as ICanRequestClose;
            if (closable != null)
            {
                // Tells a close asked for by the view model apart from one made from the title
                // bar.
                var requested = false;
                EventHandler close = (s, e) => { requested = true; window.Close(); };
                closable.CloseRequest += close;
                // A requested close always goes through. A title-bar close is refused unless
                // UseCloseButton is set, and then only refused when CanBeClosed returns false; a
                // null CanBeClosed lets the window close.
                window.Closing += (s, e) => e.Cancel = !requested && (!options.UseCloseButton || closable.CanBeClosed?.Invoke() == false);
                window.Closed += (s, e) =>
                {
                    // Unhooked so that a later CloseRequest from the same view model no longer
                    // reaches this closed window.
                    closable.CloseRequest -= close;
                    closable.PerformOnClose?.Invoke();
                };
            }
            window.ShowDialog();
        }

        public bool? ShowView(object view, WorkspaceOptions options, Func<bool> validate, Func<bool> canCancel)
        {
            // The click handlers capture this variable; it is assigned below, before ShowDialog
            // makes the buttons clickable.
            Window window = null;
            var buttons = new StackPanel();
            if (!options.HideOkCancelButtons)
            {
                AddButton(buttons, ResourcesBureauBase.Ok, null, true).Click += (s, e) =>
                {
                    // Setting DialogResult on a modal window closes it, and ShowDialog returns
                    // that value.
                    if (validate == null || validate())
                        window.DialogResult = true;
                };
                AddButton(buttons, ResourcesBureauBase.Cancel, null, false).Click += (s, e) =>
                {
                    if (canCancel == null || canCancel())
                        window.DialogResult = false;
                };
            }
            window = NewWindow(options.DialogTitle, (UIElement) view, buttons, options.Width, options.Height, options.AllowResize);
            return window.ShowDialog();
        }

        /// <summary>
        /// Built here because a WPF message box cannot hold a check box.
        /// </summary>
        private static bool ShowWithCheckBox(string message, string caption, DialogServiceIconEnum icon, bool defaultIsYes, ref bool? doThisForAll)
        {
            var systemIcon = icon == DialogServiceIconEnum.No ? null
                : icon == DialogServiceIconEnum.Question ? SystemIcons.Question
                : icon == DialogServiceIconEnum.Warning ? SystemIcons.Warning
                : icon == DialogServiceIconEnum.Error ? SystemIcons.Error : SystemIcons.Information;
            var checkBox = new CheckBox { Content = ResourcesBureauBase.Do_This_For_All_Items, IsChecked = doThisForAll, Margin = new Thickness(0, 12, 0, 0) };
            var text = new StackPanel { MaxWidth = 420 };
            text.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap });
            text.Children.Add(checkBox);
            var body = new DockPanel();
            // With no icon, only the text goes in the body.
            if (systemIcon != null)
                body.Children.Add(new System.Windows.Controls.Image
                {
                    Source = Imaging.CreateBitmapSourceFromHIcon(systemIcon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions()),
                    Width = 32, Height = 32, Margin = new Thickness(0, 0, 12, 0), VerticalAlignment = VerticalAlignment.Top
                });
            body.Children.Add(text);

            Window window = null;
            var buttons = new StackPanel();
            AddButton(buttons, ResourcesBureauBase.Yes, null, defaultIsYes).Click += (s, e) => window.DialogResult = true;
            AddButton(buttons, ResourcesBureauBase.No, null, !defaultIsYes).Click += (s, e) => window.DialogResult = false;
            window = NewWindow(caption, body, buttons, double.NaN, double.NaN, false);
            // The check box is read after the window closes, whatever the answer. Closing from the
            // title bar leaves ShowDialog not true, which counts as No.
            var yes = window.ShowDialog() == true;
            doThisForAll = checkBox.IsChecked == true;
            return yes;
        }

        private static Button AddButton(StackPanel buttons, string text, ICommand command, bool isDefault)
        {
            // IsDefault makes Enter press this button.
            var button = new Button { Content = text, Command = command, IsDefault = isDefault, MinWidth = 75, Margin = new Thickness(8, 0, 0, 0) };
            buttons.Children.Add(button);
            return button;
        }

        private static Window NewWindow(string title, UIElement body, StackPanel buttons, double width, double height, bool allowResize)
        {
            buttons.Orientation = Orientation.Horizontal;
            buttons.HorizontalAlignment = HorizontalAlignment.Right;
            buttons.Margin = new Thickness(0, 12, 0, 0);
            var panel = new DockPanel { Margin = new Thickness(12) };
            // The buttons are added before the body so that the body, as the last child, fills the
            // remaining space.
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(body);
            var owner = ActiveWindow();
            return new Window
            {
                Title = title,
                Content = panel,
                Owner = owner,
                Width = width,
                Height = height,
                SizeToContent = double.IsNaN(width) ? SizeToContent.WidthAndHeight : SizeToContent.Manual,
                ResizeMode = allowResize ? ResizeMode.CanResizeWithGrip : ResizeMode.NoResize,
                WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner
            };
        }

        private static Window ActiveWindow()
        {
            // Sorting puts an active window first while keeping the others in order, and the first
            // visible one wins. Returns null with no application or no visible window.
            return Application.Current?.Windows.OfType<Window>().OrderByDescending(w => w.IsActive).FirstOrDefault(w => w.IsVisible);
        }
    }
}
