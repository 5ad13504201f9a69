/*
 * Shows the logged-in user's current checkout path and offers a command to change it. The path
 * binding wraps a lambda that asks the checkout facade for the path, using the logged-in user id
 * and the admin facade's context. The binding is refreshed after the alteration dialog closes and
 * whenever Facade is replaced. Alter first asks for confirmation when the logged-in admin still
 * has checked-out documents. Facade and LoggedAdmin are resolved or loaded on first read and then
 * cached.
 */
using System.Windows.Input;
using Cyvevia.Base.Services.DialogService;
using Cyvevia.Bureau.Base;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Base.Services.SetupConfiguration.Impl;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Facades;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks;
using DialogProvider = Cyvevia.Base.Services.DialogService.DialogProvider;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    internal class ConfigureCheckoutSettingsVM : IConfigureCheckoutSettingsVM
    {
        private readonly ISetupConfigurator setupConfigurator;
        private IAppServices appServices;
        private Person _loggedAdmin;
        private IAdminDataFacade facade;

        public ConfigureCheckoutSettingsVM(ISetupConfigurator setupConfigurator, ICheckoutFacade checkoutFacade)
        {
            this.setupConfigurator = setupConfigurator;
            appServices = setupConfigurator.Resolve<IAppServices>();
            // The lambda reads Facade.Context each time the binding evaluates it, so reading the
            // path resolves the admin facade on first use.
            CurrentPathB = setupConfigurator.Create(() => checkoutFacade.GetCurrentCheckoutPath(appServices.LoggedInUserId, Facade.Context));
            AlterCmd = setupConfigurator.CreateCommand(Alter);
        }

        public Person LoggedAdmin
        {
            // The loaded person is cached after the first read, but a null result is not cached,
            // so the lookup runs again on the next read.
            get { return _loggedAdmin ?? (_loggedAdmin = LoadLoggedAdmin()); }
        }

        private Person LoadLoggedAdmin()
        {
            return Facade.GetAdminById(appServices.LoggedInUserId, false);
        }
        
        private void Alter()
        {
            // When the admin has checked-out documents, a Yes/No box defaulting to No asks for
            // confirmation, and pressing No leaves the path as it is.
            if (facade.DocumentDataFacade.HasAdminCheckoutedDocuments(LoggedAdmin.Id))
                if (DialogProvider.MessageBox.YesNo.UserPressedNo(ResourcesDocumentManagerModule.Om_du_ndrar_detta_under_tiden_du_har_utcheckade_filer_kommer_inte_systemet, ResourcesDocumentManagerModule.You_Have_Checked_Out_Files, DialogProvider.MessageBox.YesNoDialogResult.No, DialogServiceIconEnum.Error))
                    return;

            setupConfigurator.Resolve<IShowCheckoutPathAlterationDialogTask>().Do(Facade.Context);
            // The dialog may have changed the stored path, so the binding re-reads it for display.
            CurrentPathB.RefreshAllBindings();
        }

        public IAdminDataFacade Facade
        {
            get { return facade ?? (facade = setupConfigurator.Resolve<IAdminDataFacade>()); }
            set
            {
                facade = value;
                // The displayed path is computed from Facade.Context, so a new facade needs a
                // refresh.
                CurrentPathB.RefreshAllBindings();
            }
        }

        public IBoundGetter<string> CurrentPathB { get; set; }

        public ICommand AlterCmd { get; set; }
    }
}
