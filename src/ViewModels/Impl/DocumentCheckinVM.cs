/*
 * Drives the check-in dialog for one client's checked-out documents. The constructor resolves the
 * check-in service and builds the bound file list and the commands. Init then assigns the client,
 * whose setter initialises the service and refreshes the list. Init also passes the document data
 * facade on to the checkout facade and the service. Rows come straight from the service's
 * CheckedOutFiles, and replacement files are recorded through the service too. OK runs the
 * check-in, reports any failures in message boxes and closes the dialog; Cancel only closes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Input;
using log4net;
using Microsoft.Win32;
using Cyvevia.Base.Services;
using Cyvevia.Base.Services.DialogService;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using Cyvevia.Bureau.Base;
using Cyvevia.Bureau.Base.Services.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Base.Services.SetupConfiguration.Impl;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Facades;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Services;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    internal class DocumentCheckinVM : ViewModelBase, IDocumentCheckinVM
    {
        private readonly ISetupConfigurator setupConfigurator;
        private readonly IAppServices appServices;
        private readonly ICheckoutFacade checkoutFacade;
        private IDocumentDataFacade documentDataFacade;
        private ICheckinService checkinService;
        private Person client;

        public DocumentCheckinVM(ISetupConfigurator setupConfigurator, IAppServices appServices, ICheckoutFacade checkoutFacade)
        {
            this.setupConfigurator = setupConfigurator;
            this.appServices = appServices;
            checkinService = setupConfigurator.Resolve<ICheckinService>();

            this.checkoutFacade = checkoutFacade;

            // The bound getter reads through GetCheckedOutDocuments. RefreshAllBindings, called
            // after the service is initialised, is what makes new rows show up.
            CheckedOutFilesB = setupConfigurator.Create<List<ICheckedOutDocumentVM>>(GetCheckedOutDocuments);
            SelectReplacementFileCmd = setupConfigurator.CreateCommand<ICheckedOutDocumentVM>(SelectReplacementFile);
            

            CancelCommand = setupConfigurator.CreateCommand(OnCloseRequest);
            // OK is enabled only while CanPerformCheckin holds; Cancel has no condition.
            OkCommand = setupConfigurator.CreateCommand(PerformCheckin, CanPerformCheckin);
        }

        public void Init(Person client, IDocumentDataFacade documentDataFacade)
        {
            Client = client;
            this.documentDataFacade = documentDataFacade;
            checkoutFacade.DocumentDataFacade = documentDataFacade;
            checkinService.DocumentDataFacade = documentDataFacade;
        }

        /// <summary>
        /// Returns false when the list is null or empty, or when no row has DoCheckin set. One
        /// ticked row is enough to enable OK.
        /// </summary>
        private bool CanPerformCheckin()
        {
            if (CheckedOutFilesB.Value == null)
                return false;
            //in at least one doc check is on
            if (!CheckedOutFilesB.Value.Any(x => x.DoCheckin))
                return false;
            return true;
        }

        private void PerformCheckin()
        {
            List<int> safeFails, nonSafeFails;
            List<string> lockedDocumentIds;
            // The service fills three lists: ids of failures reported with a try-again message,
            // ids of critical failures, and ids of locked documents.
            checkinService.PerformCheckin(out safeFails, out nonSafeFails, out lockedDocumentIds);

            #region handle failed documents

            if (safeFails.Any() || nonSafeFails.Any() || lockedDocumentIds.Any())
                HandleFailedCheckins(safeFails, nonSafeFails, lockedDocumentIds);

            #endregion

            // This runs whether or not anything failed, after HandleFailedCheckins returns, so a
            // failed check-in still closes the dialog.
            OnCloseRequest();
        }

        /// <summary>
        /// Shows up to three separate message boxes in a fixed order: locked documents, then
        /// ordinary failures, then critical ones. An empty list produces no box.
        /// </summary>
        private void HandleFailedCheckins(List<int> safeFails, List<int> nonSafeFails, List<string> lockedDocumentIds)
        {
            if (lockedDocumentIds.Any())
            {
                var sb = new StringBuilder();
                foreach (string lockedDocumentId in lockedDocumentIds)
                {
                    // Locked ids are listed as given, one per line, with no database lookup.
                    sb.AppendLine(lockedDocumentId);
                }
                Log.Debug(string.Format("{0}\r\n{1}", ResourcesDocumentManagerModule.Something_Went_Wrong_While_Checking_In_Following_Files, sb));
                MessageBox.Ok.Show(ResourcesDocumentManagerModule.File_Already_Inuse_By_Another_Application + " \r\n\r\n" + sb + " \r\n\r\n", ResourcesDocumentManagerModule.Error_While_Checking_In,
                    DialogServiceIconEnum.Error);
            }
            if (safeFails.Any())
            {
                var sb = new StringBuilder();
                foreach (var fail in safeFails)
                {
                    var document = documentDataFacade.GetDocument(fail);
                    // Ids the facade cannot resolve to a document are left out of the text. The
                    // box can then show its header with no entries.
                    if (document != null)
                        sb.AppendLine(String.Format("{0} {1} {2}", fail, document.FileName, document.DocumentNode.Path));
                }
                Log.Debug(string.Format("{0}\r\n{1}", ResourcesDocumentManagerModule.Something_Went_Wrong_While_Checking_In_Following_Files, sb));
                MessageBox.Ok.Show(ResourcesDocumentManagerModule.Something_Went_Wrong_While_CheckingIn_Following_Files + " \r\n\r\n" + sb + " \r\n\r\n" +
                    ResourcesDocumentManagerModule.You_Must_Try_Again, ResourcesDocumentManagerModule.Error_While_Checking_In, DialogServiceIconEnum.Error);
            }
            if (nonSafeFails.Any())
            {
                var sb = new StringBuilder();
                foreach (var fail in nonSafeFails)
                {
                    var document = documentDataFacade.GetDocument(fail);
                    if (document != null)
                        sb.AppendLine(string.Format(ResourcesDocumentManagerModule.Unhandled, fail, document.FileName, document.DocumentNode.Path));
                }
                Log.Debug(ResourcesDocumentManagerModule.Something_Went_Critical_Error_While_Checing_In_Following_Files + sb);
                // Unlike the two boxes above, this one uses a warning icon.
                MessageBox.Ok.Show(ResourcesDocumentManagerModule.Something_Went_Critical_Error_While_CheckingIn_Following_Files + " \r\n\r\n" + sb + " \r\n\r\n" +
                    ResourcesDocumentManagerModule.Missing_Information_About_CheckingIn_File,
                    ResourcesDocumentManagerModule.Critical_Error_While_CheckingIn, DialogServiceIconEnum.Warning);
            }
        }

        /// <summary>
        /// The file picker starts in the user's current checkout folder if it exists, otherwise on
        /// the desktop. The database context is disposed before the picker opens.
        /// </summary>
        private void SelectReplacementFile(ICheckedOutDocumentVM checkedOutDocumentVM)
        {
            var fd = new OpenFileDialog();
            fd.Filter = ResourcesDocumentManagerModule.All_Files;
            fd.Multiselect = false;
            fd.Title = ResourcesDocumentManagerModule.Point_Out_The_Correct_File;
            string directory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            using (var dbCtx = setupConfigurator.Resolve<IBureauDbContext>())
            {
                string checkoutDirectory = checkoutFacade.GetCurrentCheckoutPath(appServices.LoggedInUserId, dbCtx);
                if (System.IO.Directory.Exists(checkoutDirectory))
                    directory = checkoutDirectory;
            }
            fd.InitialDirectory = directory;
            // ShowDialog returns a nullable bool. Cancelling or closing gives false or null, and
            // then nothing is recorded.
            if (fd.ShowDialog() == true)
                checkinService.SetReplacementFile(checkedOutDocumentVM, fd.FileName);
        }

        private List<ICheckedOutDocumentVM> GetCheckedOutDocuments()
        {
            return checkinService.CheckedOutFiles;

        }

        public IBoundGetter<List<ICheckedOutDocumentVM>> CheckedOutFilesB { get; set; }

        public ICommand SelectReplacementFileCmd { get; set; }

        public Person Client
        {
            set
            {
                client = value;
                if (client != null)
                {
                    // Setting null skips this whole block, so the service, the list and the change
                    // notification are left untouched.
                    checkinService.Init(client.Id, appServices.LoggedInUserId, documentDataFacade);
                    CheckedOutFilesB.RefreshAllBindings();
                    RaisePropertyChanged(() => Client);
                }
            }
            get
            {
                return client;
            }
        }

        #region Implementation of IOkCancelCommands

        public event EventHandler CloseRequest;

        /// <summary>
        /// Cancel and PerformCheckin both use this method. Nothing happens if no handler is
        /// attached.
        /// </summary>
        private void OnCloseRequest()
        {
            if (CloseRequest != null)
                CloseRequest(this, new EventArgs());
        }
        public Func<bool> CanBeClosed { get; set; }
        public Action PerformOnClose { get; set; }
        public object ReturnedOnClose { get; set; }
        public ICommand OkCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        #endregion
        
        /// <summary>
        /// The logger is named after this class and records the failure details built in
        /// HandleFailedCheckins.
        /// </summary>
        public static ILog Log =
            LogManager.GetLogger
            (MethodBase.GetCurrentMethod().DeclaringType);
    }


}
