/*
 * Builds the module's own Unity container and publishes the module's authorizations. The
 * constructor creates a child of the parent container, hands it to
 * UnityForDocumentManager.Mgr.Decorate and keeps the returned container. GetAuthorizations creates
 * three authorization objects: two in the Documents group and one in the Administration group.
 * Each has a resource name and description and a fixed key.
 */
using System.Collections.Generic;
using Unity;
using Cyvevia.Bureau.Base.Enums;
using Cyvevia.Bureau.Base.Services.Authorization;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Module.Impl
{
    public class DocumentManagerModuleServices : IDocumentManagerModuleServices, IAuthorizationCapable
    {
        private readonly IUnityContainer container;

        public DocumentManagerModuleServices(IUnityContainer parentContainer)
        {
            // With a child container, registrations made on it stay out of the parent, while types
            // it cannot resolve still fall back to the parent.
            container = UnityForDocumentManager.Mgr.Decorate(parentContainer.CreateChildContainer());
        }

        /// <summary>
        /// Builds a new list on every call, always in this order: documents for all clients,
        /// documents for own clients, then undoing another administrator's checkout.
        /// </summary>
        public List<IAuthorizationObject> GetAuthorizations()
        {
            List<IAuthorizationObject> resultList = new List<IAuthorizationObject>();

            IAuthorizationObject auth0 = AuthorizationUtil.GetAuthorizationObject(ConstantsForDocumentManagerModule.Name);
            auth0.GroupName = AuthorizationGroupsEnum.Documents;
            auth0.Name = ResourcesDocumentManagerModule.Administrate_Document_All_Clients;
            auth0.Description = ResourcesDocumentManagerModule.Administrator_Has_Right_To_Administrate_Documents_On_All_Clients;
            auth0.Key = "A477C530-81D9-4E1D-953B-167D9FFE112C";
            resultList.Add(auth0);

            IAuthorizationObject auth1 = AuthorizationUtil.GetAuthorizationObject(ConstantsForDocumentManagerModule.Name);
            auth1.GroupName = AuthorizationGroupsEnum.Documents;
            auth1.Name = ResourcesDocumentManagerModule.Administrate_Document_Own_Clients;
            auth1.Description = ResourcesDocumentManagerModule.Administrator_Has_Right_To_Administrate_Documents_On_Clients_Whome_He_Is_Responsible;
            auth1.Key = "CE9884AB-CDDE-4EF3-B1F1-D26730168E80";
            resultList.Add(auth1);

            IAuthorizationObject auth = AuthorizationUtil.GetAuthorizationObject(ConstantsForDocumentManagerModule.Name);
            auth.GroupName = AuthorizationGroupsEnum.Administration;
            auth.Name = ResourcesDocumentManagerModule.Undo_Checkout_Documents_Of_Another_Administrator;
            auth.Description = ResourcesDocumentManagerModule.Administrator_Has_Right_To_Undo_Checkout_Documents_Of_Another_Administrator;
            // This key comes from the shared constant, so other module code can refer to it. The
            // first two keys exist only as literals in this method.
            auth.Key = ConstantsForDocumentManagerModule.AuthToUnDoAnotherAdministratorCheckedOutDocuments;
            resultList.Add(auth);

            return resultList;
        }
    }
}
