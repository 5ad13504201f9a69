/*
 * Lets the logged-in user choose the folder that checked-out files go to. Assigning DbContext
 * loads the user's current checkout path into CurrentPathB. Select and Reset change only that
 * bound value. The OK command writes it back through ICheckoutFacade, using the context that was
 * assigned, and then raises CloseRequest. Cancel raises CloseRequest without saving anything.
 */
using System;
using System.Windows.Input;
using System.Windows.Forms;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using static Cyvevia.Base.Services.DialogService.DialogProvider.ShowDialogDefault;
using Cyvevia.Bureau.Base;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Facades;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    /// <summary>
    /// Dialog view model that exposes OK/Cancel commands and a close request so the dialog host can
    /// close it.
    /// </summary>
    class AlterCheckoutPathDialogVM : IAlterCheckoutPathDialogVM, IOkCancelCommands, ICanRequestClose
    {
        public ICommand SelectCmd { get; set; }
        public ICommand ResetCmd { get; set; }
        public IBoundProperty<string> CurrentPathB { get; set; }

        private readonly ISetupConfigurator setupConfigurator;
        private readonly IAppServices appServices;
        private readonly ICheckoutFacade checkoutFacade;
        /// <summary>
        /// Not readonly, because the host assigns it through the DbContext property after
        /// construction, and Save passes it on to the facade.
        /// </summary>
        private IBureauDbContext dbContext;

        public AlterCheckoutPathDialogVM(ISetupConfigurator setupConfigurator, 
                                        IAppServices appServices,
                                        ICheckoutFacade checkoutFacade)
        {
            this.setupConfigurator = setupConfigurator;
            this.appServices = appServices;
            this.checkoutFacade = checkoutFacade;
            SelectCmd = setupConfigurator.CreateCommand(Select, CanSelect);
            ResetCmd = setupConfigurator.CreateCommand(Reset, CanReset);
            CurrentPathB = setupConfigurator.Create<string>();
            // Cancel only raises CloseRequest, so any edit to CurrentPathB is dropped.
            CancelCommand = setupConfigurator.CreateCommand(OnCloseRequest);
            OkCommand = setupConfigurator.CreateCommand(Save);
        }

        private void Save()
        {
            // Plain string equality, so a path that differs from the default only in letter case
            // or a trailing separator counts as a custom path. After Reset, this branch is taken
            // and the default setting is stored instead of the literal path.
            if (CurrentPathB.Value == checkoutFacade.GetDefaultPath())
            {
                checkoutFacade.SetDefaultAsNewCheckoutPath(appServices.LoggedInUserId,DbContext);
            }
            else
            {
                checkoutFacade.SetNewCheckoutPath(appServices.LoggedInUserId,CurrentPathB.Value,DbContext);
            }
            // Both branches save before the close request, so the dialog closes only after the
            // facade call returns.
            OnCloseRequest();
        }

        private void Reset()
        {
            CurrentPathB.Value = checkoutFacade.GetDefaultPath();
        }

        private bool CanReset()
        {
            return true;
        }
        private void Select()
        {
            // Stays null when the folder dialog is cancelled, so CurrentPathB keeps its previous
            // value.
            string newPath = null;
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.Description = ResourcesDocumentManagerModule.Choose_Location_Would_Like_Your_Checked_out_Files_Tobe_Added;
                dialog.ShowNewFolderButton = true;
                // The browser always opens at the default path, not at the path currently shown.
                dialog.SelectedPath = checkoutFacade.GetDefaultPath();
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    newPath = dialog.SelectedPath;
                }
            }
            if(newPath!=null)
                CurrentPathB.Value = newPath;
        }

        private bool CanSelect()
        {
            return true;
        }



        public IBureauDbContext DbContext
        {
            get { return dbContext; }

            set
            {
                dbContext = value;
                // Assigning the context is what fills CurrentPathB. Until then the field holds the
                // bound property's initial value.
                CurrentPathB.Value = checkoutFacade.GetCurrentCheckoutPath(appServices.LoggedInUserId,DbContext);
            }
        }

        private void OnCloseRequest()
        {
            // The handler is copied to a local before the null check, so it cannot change between
            // the check and the call.
            var handle = CloseRequest;
            if (handle != null)
                handle(this, new System.EventArgs());
        }

        public event EventHandler CloseRequest;
        public Func<bool> CanBeClosed { get; set; }
        public Action PerformOnClose { get; set; }
        public object ReturnedOnClose { get; set; }
        public ICommand OkCommand { get; set; }
        public ICommand CancelCommand { get; set; }
    }
}
