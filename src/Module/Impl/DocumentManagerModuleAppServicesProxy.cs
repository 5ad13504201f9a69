/*
 * Gives the module the logged-in user, the active administrator and authorization checks. Each
 * call is forwarded to IAppServices, which is resolved once from the given container when the
 * proxy is built.
 */
using Unity;
using Cyvevia.Bureau.Base;
using Cyvevia.Bureau.Base.Services.Authorization;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Module.Impl
{
    public class DocumentManagerModuleAppServicesProxy : IDocumentManagerModuleAppServicesProxy
    {
        #region [DataMembers]
        private IUnityContainer container;
        private IAppServices appServices;
        #endregion [DataMembers]

        #region [CTOR]
        public DocumentManagerModuleAppServicesProxy(IUnityContainer unityContainer)
        {
            container = unityContainer;
            appServices = container.Resolve<IAppServices>();
        }
        #endregion [CTOR]

        public int LoggedInUserId
        {
            get
            {
                return appServices.LoggedInUserId;
            }
        }

        /// <summary>
        /// Nullable: a null from the app services is passed straight through.
        /// </summary>
        public int? ActiveAdministratorId
        {
            get
            {
                return appServices.ActiveAdministratorId;
            }
        }

        /// <summary>
        /// The key is passed unchanged, so callers use the same key strings that the authorization
        /// objects declare.
        /// </summary>
        public bool CheckAuthorization(string key)
        {
            return appServices.CheckAuthorization(key);
        }
    }
}
