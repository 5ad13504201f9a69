using System;
using System.Windows.Input;
using Cyvevia.Base.Services.DialogService.DialogProvider.Factory;

namespace Cyvevia.Base.Services.DialogService.DialogProvider
{
    /// <summary>
    /// Shows a view model in a modal window with a view of type TView and OK (or Save) and Cancel buttons
    /// bound to the view model's commands, made by the dialog factory's current maker.
    /// </summary>
    public static class ShowDialogDefault
    {
        public interface IOkCancelCommands
        {
            ICommand OkCommand { get; set; }

            ICommand CancelCommand { get; set; }
        }

        public interface ISaveCancelCommands
        {
            ICommand SaveCommand { get; set; }

            ICommand CancelCommand { get; set; }
        }

        /// <summary>
        /// Returns when the view model has asked to close (ICanRequestClose), with its ReturnedOnClose.
        /// </summary>
        public static object ShowDialog<TView>(this IOkCancelCommands viewModel, DialogOptions options)
        {
            return Show(typeof(TView), viewModel, options);
        }

        public static object ShowDialog<TView>(this ISaveCancelCommands viewModel, DialogOptions options)
        {
            return Show(typeof(TView), viewModel, options);
        }

        private static object Show(Type viewType, object viewModel, DialogOptions options)
        {
            DialogFactory.Maker.ShowDialog(viewType, viewModel, options);
            return (viewModel as ICanRequestClose)?.ReturnedOnClose;
        }
    }
}
