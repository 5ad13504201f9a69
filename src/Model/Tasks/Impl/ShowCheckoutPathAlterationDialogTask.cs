/*
 * Opens the modal dialog for changing the path of checked-out files and hands it the caller's
 * database context. The dialog view model is resolved from the setup configurator and gets the
 * context before the AlterCheckoutPathDialogView is shown with fixed options: not resizable,
 * centred on its owner, kept off the taskbar and given a close button.
 */
using Cyvevia.Base.Services.DialogService.DialogProvider;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views;
using System.Windows;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks.Impl
{
    internal class ShowCheckoutPathAlterationDialogTask : IShowCheckoutPathAlterationDialogTask
    {
        private readonly ISetupConfigurator setupConfigurator;

        public ShowCheckoutPathAlterationDialogTask(ISetupConfigurator setupConfigurator)
        {
            this.setupConfigurator = setupConfigurator;
        }

        public void Do(IBureauDbContext bureauDbContext)
        {
            var vm = setupConfigurator.Resolve<IAlterCheckoutPathDialogVM>();
            // The context is set before the dialog opens, so the view model works against the
            // caller's context rather than one of its own.
            vm.DbContext = bureauDbContext;
            // The cast to IOkCancelCommands throws InvalidCastException if the resolved view model
            // does not implement that interface.
            ShowDialogDefault.ShowDialog<AlterCheckoutPathDialogView>((ShowDialogDefault.IOkCancelCommands)vm, new DialogOptions
            {
                AllowResize = false,
                DialogTitle = ResourcesDocumentManagerModule.Change_Path_For_Checked_Out_Files,
                ShowInTaskBar = false,
                UseCloseButton = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            });
        }
    }
}
