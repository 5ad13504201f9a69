/*
 * A dialog view model for choosing a client, user, office, fiscal year, VAT rate, currency, target
 * document folder and professional document template. Choosing a client rebuilds the client's
 * folder tree and fiscal-year list and preselects a fiscal year based on the administrator's
 * work-year setting. The search text and list/tree toggle start background reloads of the template
 * tree, and only the newest reload's result is shown. OK runs Validate, which either records an
 * error message or sets IsOk and raises CloseRequest. Cancel raises CloseRequest without setting
 * IsOk.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Cyvevia.Bureau.Base;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.DbFacades;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;
using Cyvevia.Bureau.Data.Services.Documents;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Entities;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using static Cyvevia.Base.Services.DialogService.DialogProvider.ShowDialogDefault;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    /// <summary>
    /// Holds the dialog's selections in bound properties that the view binds to. The plain
    /// properties Client, User, Company, FiscalYear, CurrencyCode and VatRate read and write those
    /// bound properties.
    /// </summary>
    public class NewProfessionalDocumentTemplateVM : INewProfessionalDocumentTemplateVM
        , IOkCancelCommands, ICanRequestClose
    {
        #region Private fields

        /// <summary>
        /// Initial currency code, assigned to CurrencyCode in the constructor.
        /// </summary>
        private const string DefaultCurrencyCode = "DKK";

        /// <summary>
        ///     Standard vatrate.
        /// </summary>
        private const int DefaultVatRate = 25;

        /// <summary>
        ///     Instance of the application configurator.
        /// </summary>
        private readonly ISetupConfigurator _configurator;

        /// <summary>
        /// Supplies the active administrator, that administrator's office and the logged-in user
        /// ids.
        /// </summary>
        private readonly IAppServices _appServices;
        private readonly IClientDataFacade _clientDataFacade;
        private readonly IBureauDbContext _bureauDbContext;
        private readonly IWorkYearDbFacade _workYearDbFacade;
        /// <summary>
        /// Counts template-tree refreshes so that only the latest one publishes its tree; it is
        /// changed only through Interlocked.Increment.
        /// </summary>
        private int lastRefresh;

        #endregion

        #region Ctor

        /// <summary>
        ///     The default constructor.
        /// </summary>
        /// <param name="configurator">The instance of the setup configurator.</param>
        public NewProfessionalDocumentTemplateVM(ISetupConfigurator configurator)
        {
            // Takes the instance of the Application configurator from an parameter
            _configurator = configurator;
            _appServices = _configurator.Resolve<IAppServices>();
            _clientDataFacade = _configurator.Resolve<IClientDataFacade>();
            _bureauDbContext = _configurator.Resolve<IBureauDbContext>();
            _workYearDbFacade = _configurator.Resolve<IWorkYearDbFacade>();

            // The office id is read once here, and the constructor later uses it to preselect
            // Company from Offices.
            LoggedInUserOfficeId = _appServices.ActiveAdministratorOfficeId.Value;

            ClientB = _configurator.Create<Person>();
            // The callback gets the previous client, so AfterClientSelected can skip the work when
            // the same client is selected again.
            ClientB.After = (oldClient) => AfterClientSelected(oldClient);

            UserB = _configurator.Create(_clientDataFacade.GetPersonById(_appServices.LoggedInUserId));

            FiscalYearsB = _configurator.Create<ObservableCollection<FiscalYear>>();
            SelectedFiscalYearB = _configurator.Create<FiscalYear>();

            SearchString = _configurator.Create<string>();
            SearchString.Value = string.Empty;
            // Text in tree view switches to list view and returns at once, relying on the
            // ListViewFlag handler to run the refresh. Without the return, a single keystroke
            // would start two refreshes.
            SearchString.PropertyChanged += (sender, e) =>
            {
                ClearSearchStringButtonVisible.Value = SearchString.Value != string.Empty;
                if (!ListViewFlag.Value && SearchString.Value != string.Empty)
                {
                    // If the user has typed something in the search field we should switch to list view.
                    ListViewFlag.Value = true;
                    return;
                }

                Task.Run(() => RefreshProfessionalDocumentTemplateTreeView());
            };

            ListViewFlag = _configurator.Create(false);
            // Leaving list view with search text still present clears the text and returns,
            // relying on the SearchString handler to refresh with an empty search. Otherwise the
            // refresh happens here.
            ListViewFlag.PropertyChanged += (sender, e) =>
            {
                if (!ListViewFlag.Value && SearchString.Value != string.Empty)
                {
                    // If the user switches to tree view we should clear the search field.
                    SearchString.Value = string.Empty;
                    return;
                }

                Task.Run(() => RefreshProfessionalDocumentTemplateTreeView());
            };

            ClearSearchStringCommand = _configurator.CreateCommand(() => SearchString.Value = string.Empty);
            ClearSearchStringButtonVisible = _configurator.Create(false);

            // The offices are loaded once, sorted by name, with BureauInformation loaded eagerly.
            Offices = _bureauDbContext.Offices.OrderBy(x => x.Name).Include(x => x.BureauInformation).ToList();
            // Single throws unless exactly one loaded office has the logged-in user's office id.
            CompanyB = _configurator.Create(Offices.Single(x => x.Id == LoggedInUserOfficeId));
            CurrencyCodeB = _configurator.Create<string>();
            CurrencyCode = DefaultCurrencyCode;
            VatRateB = _configurator.Create<double?>();
            VatRate = DefaultVatRate;
            DirTreeViewVMB = _configurator.Create<IDocumentFolderTreeViewVM>();
            ProfessionalDocumentTemplateTreeViewVMB = _configurator.Create<IProfessionalDocumentTemplateTreeVM>();

            // The first template load runs in the background, so the constructor returns before
            // the tree is published.
            Task.Run(() => RefreshProfessionalDocumentTemplateTreeView().Wait());

            ErrorMessageB = _configurator.Create<string>();

            // Create commands.
            OkCommand = configurator.CreateCommand(OKCommandExecute);
            CancelCommand = configurator.CreateCommand(CancelCommandExecute);
        }

        #endregion

        #region Properties
   
            
        public Person Client
        {
            get { return ClientB.Value; }
            set { ClientB.Value = value; }
        }

        public Person User
        {
            get { return UserB.Value; }
            set { UserB.Value = value; }
        }

        public Office Company
        {
            get { return CompanyB.Value; }
            set { CompanyB.Value = value; }
        }

        public FiscalYear FiscalYear
        {
            get { return SelectedFiscalYearB.Value; }
            set { SelectedFiscalYearB.Value = value; }
        }

        public string CurrencyCode
        {
            get { return CurrencyCodeB.Value; }
            set { CurrencyCodeB.Value = value; }
        }

        public double? VatRate
        {
            get { return VatRateB.Value; }
            set { VatRateB.Value = value; }
        }

        /// <summary>
        /// Null until a folder is selected in the client folder tree.
        /// </summary>
        public DocumentNode DocumentNode
        {
            get
            {
                if (DirTreeViewVMB.Value.SelectedFolderTreeViewItemB.Value == null)
                    return null;

                return
                    DirTreeViewVMB.Value.SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB.Value;
            }
        }

        /// <summary>
        /// Null when no template folder or node is selected; otherwise the selected node's Current
        /// item.
        /// </summary>
        public ProfessionalTemplateTreeItem ProfessionalDocument
        {
            get
            {
                if (ProfessionalDocumentTemplateTreeViewVMB.Value.SelectedFolderTreeViewItemB.Value == null ||
                    ProfessionalDocumentTemplateTreeViewVMB.Value.SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB
                        .Value == null)
                    return null;

                return
                    ProfessionalDocumentTemplateTreeViewVMB.Value.SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB
                        .Value.Current;
            }
        }

        /// <summary>
        /// Set from the active administrator office in the constructor and used to pick the initial
        /// Company.
        /// </summary>
        public int LoggedInUserOfficeId { get; set; }

        public IBoundProperty<Person> ClientB { get; set; }

        public IBoundProperty<Person> UserB { get; set; }

        public IBoundProperty<Office> CompanyB { get; set; }

        public IBoundProperty<string> SearchString { get; set; }

        public IBoundProperty<bool> ListViewFlag { get; set; }

        public ICommand ClearSearchStringCommand { get; set; }

        public IBoundProperty<bool> ClearSearchStringButtonVisible { get; set; }

        public IBoundProperty<ObservableCollection<FiscalYear>> FiscalYearsB { get; set; }

        public IBoundProperty<FiscalYear> SelectedFiscalYearB { get; set; }

        public IList<Office> Offices { get; private set; }

        public IBoundProperty<string> CurrencyCodeB { get; set; }

        public IBoundProperty<double?> VatRateB { get; set; }

        public IBoundProperty<IDocumentFolderTreeViewVM> DirTreeViewVMB { get; set; }

        public IBoundProperty<IProfessionalDocumentTemplateTreeVM> ProfessionalDocumentTemplateTreeViewVMB { get; set; }

        public IBoundProperty<string> ErrorMessageB { get; set; }

        #endregion

        /// <summary>
        /// Nothing happens when the callback reports the same client. A null client gives an empty
        /// fiscal-year list and a null selection. Fiscal years are listed newest StartDate first.
        /// If GetCurrentFiscalYear finds no match, the first entry, the newest, is selected.
        /// </summary>
        void AfterClientSelected(Person oldClient)
        {
            if (ClientB.Value != oldClient)
            {
                RefreshFolderTreeView();

                var clientFiscalYears = ClientB.Value?.FiscalYears.OrderByDescending(x => x.StartDate).ToList() ?? new List<FiscalYear>();
                FiscalYearsB.Value = new ObservableCollection<FiscalYear>(clientFiscalYears);
                SelectedFiscalYearB.Value = GetCurrentFiscalYear(clientFiscalYears) ?? clientFiscalYears.FirstOrDefault();
            }
        }

        /// <summary>
        /// Builds a new folder tree view model on every client change and hides its buttons,
        /// border, folder-template management, preview and selected name. It is keyed to the
        /// client's id, which is null when no client is selected. Publishing happens only after
        /// Refresh, so the view gets a tree that is already loaded.
        /// </summary>
        private void RefreshFolderTreeView()
        {
            var viewModel = _configurator.Resolve<IDocumentFolderTreeViewVM>();
            viewModel.IsButtonsVisibleB.Value = false;
            viewModel.IsBorderVisibleB.Value = false;
            viewModel.ShowManageFolderTemplateB.Value = Visibility.Collapsed;
            viewModel.ShowPreviewB.Value = false;
            viewModel.ShowSelectedNameB.Value = false;

            var documentAccess = _configurator.Resolve<IDocumentFolderFacade>();
            // The facade is asked for the client root node before the tree is keyed to the same
            // id.
            documentAccess.GetClientRootNode(ClientB.Value?.Id.ToString());
            viewModel.UniqueClientIdentifierB.Value = ClientB.Value?.Id.ToString();

            viewModel.Refresh();
            DirTreeViewVMB.Value = viewModel;
        }

        /// <summary>
        ///     Refreshes the documentTemplates based on the current search string.
        /// </summary>
        private async Task RefreshProfessionalDocumentTemplateTreeView()
        {
            // Each call builds its own tree view model, so overlapping refreshes never share a
            // half-loaded instance.
            var viewModel = _configurator.Resolve<IProfessionalDocumentTemplateTreeVM>();
            viewModel.IsButtonsVisibleB.Value = false;
            viewModel.IsBorderVisibleB.Value = false;
            viewModel.ShowSelectedNameB.Value = false;

            // Example: refreshes 1 and 2 start, and 2 finishes first and is published. When 1
            // finishes, its refresh value is 1 while lastRefresh is 2, so its tree is dropped.
            var refresh = Interlocked.Increment(ref lastRefresh);
            // The search text filters only in list view. Tree view always loads with a null
            // filter.
            await viewModel.Refresh(null, ListViewFlag.Value ? SearchString.Value : null);
            // The new view model is published only after Refresh completes, so bindings never see
            // a half-loaded tree, and only by the latest refresh, so an older one finishing later
            // does not show stale results.
            if (refresh == lastRefresh)
                ProfessionalDocumentTemplateTreeViewVMB.Value = viewModel;
        }

        /// <summary>
        /// Returns the message for the first failed check, in this order: client, user, fiscal year
        /// or office, VAT range, template, then folder. Returns null when every check passes.
        /// </summary>
        private string Validate()
        {
            if (Client == null)
                return ResourcesDocumentManagerModule.Select_Client;

            if (User == null)
                return ResourcesDocumentManagerModule.Select_User;

            if (FiscalYear == null || Company == null)
                return ResourcesDocumentManagerModule.Some_Mandatory_Field_Is_Missing;

            // A missing VAT rate is accepted. Otherwise it must lie in 0 to 99 inclusive, so 25
            // passes and 100 fails.
            if (VatRate.HasValue)
            {
                if (VatRate.Value > 99 || VatRate.Value < 0)
                    return ResourcesDocumentManagerModule.VatRate_Range_Validation;
            }

            if (ProfessionalDocumentTemplateTreeViewVMB.Value == null)
                return ResourcesDocumentManagerModule.Select_Template;

            ProfessionalDocumentTreeItem currentTemplateItem =
                ProfessionalDocumentTemplateTreeViewVMB.Value.CurrentDocumentNodeB.Value;

            if (currentTemplateItem == null)
                return ResourcesDocumentManagerModule.Select_Template;

            // Folders and nodes with no file extension are not usable templates.
            if (currentTemplateItem.IsFolder || String.IsNullOrEmpty(currentTemplateItem.Current.Extension))
                return ResourcesDocumentManagerModule.Select_Template;

            // A folder only counts once it has a non-empty full path and a selected document node.
            IFolderTreeViewItemVM folderItem = DirTreeViewVMB.Value.SelectedFolderTreeViewItemB.Value;
            if (folderItem == null || string.IsNullOrEmpty(folderItem.FullPathB.Value))
                return ResourcesDocumentManagerModule.Select_Folder;

            if (DocumentNode == null)
                return ResourcesDocumentManagerModule.Select_Folder;

            return null;
        }

        #region IDialogProvider

        public ICommand OkCommand { get; set; }

        /// <summary>
        ///     Gets or sets a Close command.
        /// </summary>
        public ICommand CancelCommand { get; set; }
        /// <summary>
        ///     Gets a value indicating whether indicates if the user has pressed OK.
        /// </summary>
        public bool IsOk { get; private set; }

        /// <summary>
        ///     Gets or sets a function indicating if the selectTemplate the dialog may be closed.
        /// </summary>
        public Func<bool> CanBeClosed { get; set; }

        /// <summary>
        ///     Gets or sets an action that should be performed when selectTemplate dialog is being closed.
        /// </summary>
        public Action PerformOnClose { get; set; }

        /// <summary>
        ///     Gets or sets a return value of the dialog.
        /// </summary>
        public object ReturnedOnClose
        {
            get; set;
        }

        /// <summary>
        ///     The event that the listener has to subscribe to, to recognize, wheter the System has to close selectTemplate dialog.
        /// </summary>
        public event EventHandler CloseRequest;
        
        /// <summary>
        ///     OK Button execute method.
        /// </summary>
        private void OKCommandExecute()
        {
            // OKCommandExecute treats both null and an empty string from Validate as success.
            string errorMessage = Validate();
            if (String.IsNullOrEmpty(errorMessage))
            {
                // IsOk is set before CloseRequest is raised, so close handlers can read it.
                IsOk = true;
                CloseWindow();
            }
            else
            {
                // The dialog stays open and the view can show this message. The message is not
                // cleared on a later successful OK.
                ErrorMessageB.Value = errorMessage;
            }
        }

        /// <summary>
        ///     Cancel button execute method.
        /// </summary>
        private void CancelCommandExecute()
        {
            CloseWindow();
        }

        /// <summary>
        ///     Fires CloseRequest event and closes the dialog window.
        /// </summary>
        private void CloseWindow()
        {
            // Does nothing when no listener has subscribed.
            CloseRequest?.Invoke(this, new EventArgs());
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Picks the fiscal year that matches the active administrator's work-year setting. It
        /// returns null for an empty list or when no work year is stored.
        /// </summary>
        private FiscalYear GetCurrentFiscalYear(IEnumerable<FiscalYear> fiscalYears)
        {
            if (fiscalYears == null || !fiscalYears.Any())
            {
                return null;
            }
            
            int? selectedWorkYear = _workYearDbFacade.GetWorkYearSetting(_appServices.ActiveAdministratorId.Value);

            FiscalYear fiscalYear = null;
            if (selectedWorkYear != null)
            {
                // Searches the list in the caller's order, newest start first, so LastOrDefault
                // takes the earliest-starting year that ends in the work year.
                fiscalYear = fiscalYears.LastOrDefault(x => x.EndDate.Date.Year == selectedWorkYear.Value);
                if (fiscalYear == null)
                {
                    // With no exact match, it takes the earliest year ending after the work year,
                    // leaving out open-ended years whose EndDate is DateTime.MaxValue. Example:
                    // for work year 2022 and years ending 2021 and 2023, the 2023 year is chosen.
                    FiscalYear fiscalYearAfter = fiscalYears
                        .Where(x => x.EndDate.Date.Year > selectedWorkYear.Value && x.EndDate.Date != DateTime.MaxValue.Date)
                        .OrderBy(x => x.EndDate)
                        .FirstOrDefault();

                    if (fiscalYearAfter != null)
                    {
                        return fiscalYearAfter;
                    }

                    // Next comes the latest-ending year before the work year, again leaving out
                    // open-ended ones.
                    FiscalYear fiscalYearBefore = fiscalYears
                        .Where(x => x.EndDate.Date.Year < selectedWorkYear.Value && x.EndDate.Date != DateTime.MaxValue.Date)
                        .OrderBy(x => x.EndDate)
                        .LastOrDefault();

                    if (fiscalYearBefore != null)
                    {
                        return fiscalYearBefore;
                    }

                    // As a last resort it takes an open-ended year, or null if there is none.
                    fiscalYear = fiscalYears.FirstOrDefault(x => x.EndDate.Date == DateTime.MaxValue.Date);
                }
            }

            return fiscalYear;
        }
        #endregion Private methods
    }
}
