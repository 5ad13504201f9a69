/*
 * Dialog view model for choosing a client's folder template. The constructor fills the list with a
 * blank entry whose Id is null, followed by all templates sorted by name. Setting ClientId loads
 * the client and records its current template as both the original and the selected value, so
 * ClientId must be set before saving. Save is enabled only when the selection differs from the
 * original. It writes the new foreign key, clears the client's template flags, applies regular and
 * then year folders, sets SaveClicked and raises CloseRequest. Cancel sets SaveClicked to false
 * and raises CloseRequest.
 */
using Cyvevia.Base.Services;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using Cyvevia.Bureau.Base.Services.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Base.Services.SetupConfiguration.Impl;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.FolderTemplates;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    public class ManageFolderTemplateOnClientVM : ViewModelBase, IManageFolderTemplateOnClientVM, ShowDialogDefault.ISaveCancelCommands, ICanRequestClose
    {
        #region Range Fields
        private readonly ISetupConfigurator configurator;
        private EventHandler _CloseRequest;
        private int clientId;
        private ObservableCollection<FolderTemplateSlim> folderTemplateSlimList;
        /// <summary>
        /// The template the client had when loaded, compared against the selection by
        /// SaveCommandCanExecute, where null means no template.
        /// </summary>
        private int? originalFolderTemplate = null;
        private int? folderTemplateFk = null;
        private Person client;
        #endregion Range Fields

        #region Constructor
        public ManageFolderTemplateOnClientVM(ISetupConfigurator configurator)
        {
            this.configurator = configurator;

            SaveCommand = configurator.CreateCommand(SaveCommandExecute, SaveCommandCanExecute);
            CancelCommand = configurator.CreateCommand(CancelCommandExecute, CancelCommandCanExecute);

            FolderTemplateSlimList = new ObservableCollection<FolderTemplateSlim>();

            GetListOfFolderTemplates();
        }
        #endregion Constructor

        #region Event Implementation
        public ICommand SaveCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// The add and remove accessors keep the delegate in a private field, so CloseWindow can
        /// invoke it directly.
        /// </summary>
        public event EventHandler CloseRequest
        {
            add { _CloseRequest += value; }
            remove { _CloseRequest -= value; }
        }

        public Func<bool> CanBeClosed { get; set; }

        public Action PerformOnClose { get; set; }

        public object ReturnedOnClose { get; set; }

        public bool SaveClicked { get; set; }
        #endregion Event Implementation

        #region Private Method
        private void CloseWindow()
        {
            // Raising the request does nothing when no one has subscribed.
            if (_CloseRequest != null)
            {
                _CloseRequest(this, new EventArgs());
            }
        }

        private bool SaveCommandCanExecute()
        {
            // Lifted nullable equality treats null and null as equal. So original 3 with selection
            // 3 disables Save, original null with the blank entry selected disables it, and
            // original null with selection 5 enables it.
            if (originalFolderTemplate == FolderTemplateFk)
                return false;

            return true;
        }

        private bool CancelCommandCanExecute()
        {
            return true;
        }

        private void SaveCommandExecute()
        {
            // The finally releases the wait cursor even when applying throws, but an exception
            // then skips SaveClicked and the close.
            var id = WaitCursor.Instance.StartTracking();

            try
            {
                ApplyFoldeTemplaterOnClient();
            }
            finally
            {
                WaitCursor.Instance.Finished(id);
            }

            SaveClicked = true;

            CloseWindow();
        }

        private void ApplyFoldeTemplaterOnClient()
        {
            using (var db = configurator.Resolve<IBureauDbContext>())
            {
                // The client is re-read by id in a new context, because the client loaded in
                // SetClient came from a context that has already been disposed.
                var _DocumentTemplatesInClient = db.People.Where(x => x.Id == client.Id).FirstOrDefault();

                if (_DocumentTemplatesInClient != null)
                {
                    _DocumentTemplatesInClient.FolderTemplateFk = FolderTemplateFk;
                    // The new foreign key is saved before the folder services run, so they see the
                    // updated template.
                    db.SaveChanges();

                    // The order is clear flags first, then regular folders, then year folders.
                    configurator.Resolve<IClearFolderTemplateFlagsOnClientService>().ClearFolderTemplateFlags(_DocumentTemplatesInClient);
                    configurator.Resolve<IApplyFolderTemplateOnClientService>().ApplyRegularFolders(_DocumentTemplatesInClient);
                    configurator.Resolve<IApplyFolderTemplateOnClientService>().ApplyYearFolders(_DocumentTemplatesInClient);
                }
            }
        }

        private void CancelCommandExecute()
        {
            SaveClicked = false;
            CloseWindow();
        }
        #endregion Private Method

        #region Property
        public int ClientId
        {
            get { return clientId; }
            set
            {
                // Every assignment reloads the client from the database and resets the selection
                // to that client's stored template.
                clientId = value;
                SetClient();
            }
        }

        public ObservableCollection<FolderTemplateSlim> FolderTemplateSlimList
        {
            get { return folderTemplateSlimList; }
            set
            {
                folderTemplateSlimList = value;
                RaisePropertyChanged("FolderTemplateSlimList");
            }
        }

        public int? FolderTemplateFk
        {
            get { return folderTemplateFk; }
            set
            {
                folderTemplateFk = value;
                RaisePropertyChanged("FolderTemplateFk");
        }
    }

        /// <summary>
        /// An id and name pair for the template choice list, with a nullable Id so the blank entry
        /// can stand for no template.
        /// </summary>
        public class FolderTemplateSlim
        {
            public int? Id { get; set; }
            public string Name { get; set; }
        }
        #endregion Property

        private void SetClient()
        {
            using (var db = configurator.Resolve<IBureauDbContext>())
            {
                // ClientId must name an existing person, since the next line reads the result
                // without a null check.
                client = db.People.Where(x => x.Id == ClientId).FirstOrDefault();
                originalFolderTemplate = client.FolderTemplateFk;
                // The value is assigned through the property so bindings get the change
                // notification.
                FolderTemplateFk = client.FolderTemplateFk;
            }
        }

        private void GetListOfFolderTemplates()
        {
            using (var db = configurator.Resolve<IBureauDbContext>())
            {
                FolderTemplateSlimList.Clear();

                // The blank entry lets the user pick no template, which saves FolderTemplateFk as
                // null.
                FolderTemplateSlimList.Add(new FolderTemplateSlim()
                {
                    Id = null,
                    Name = string.Empty
                });

                var list = db.FolderTemplates.OrderBy(x => x.Name).ToList();

                foreach (var item in list)
                {
                    var folderTemplate = new FolderTemplateSlim()
                    {
                        Id = item.Id,
                        Name = item.Name
                    };

                    FolderTemplateSlimList.Add(folderTemplate);
                }
            }
        }
    }
}
