/*
 * Checks the authorizations the module offers: every right carries the module's name, and the list
 * holds exactly three rights in a fixed order, each with its group, resource text, description and
 * key.
 */
using System.Linq;
using Cyvevia.Bureau.Base.Enums;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Module;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Module.Impl;
using Xunit;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Tests.Module
{
    public class DocumentManagerModuleServicesTests
    {
        [Fact]
        public void OffersTheThreeRightsWithTheirGroupsTextsAndKeys()
        {
            // Only a decorated container is passed; no user is logged in for this call.
            var rights = new DocumentManagerModuleServices(TestSetup.Start()).GetAuthorizations();

            Assert.All(rights, x => Assert.Equal(ConstantsForDocumentManagerModule.Name, x.ModuleName));
            // Assert.Equal on sequences compares in order, so reordering the rights also fails the
            // test; the third key comes from the module's constant, not from a literal.
            Assert.Equal(new[]
            {
                (AuthorizationGroupsEnum.Documents, ResourcesDocumentManagerModule.Administrate_Document_All_Clients,
                    ResourcesDocumentManagerModule.Administrator_Has_Right_To_Administrate_Documents_On_All_Clients, "A477C530-81D9-4E1D-953B-167D9FFE112C"),
                (AuthorizationGroupsEnum.Documents, ResourcesDocumentManagerModule.Administrate_Document_Own_Clients,
                    ResourcesDocumentManagerModule.Administrator_Has_Right_To_Administrate_Documents_On_Clients_Whome_He_Is_Responsible, "CE9884AB-CDDE-4EF3-B1F1-D26730168E80"),
                (AuthorizationGroupsEnum.Administration, ResourcesDocumentManagerModule.Undo_Checkout_Documents_Of_Another_Administrator,
                    ResourcesDocumentManagerModule.Administrator_Has_Right_To_Undo_Checkout_Documents_Of_Another_Administrator,
                    ConstantsForDocumentManagerModule.AuthToUnDoAnotherAdministratorCheckedOutDocuments)
            }, rights.Select(x => (x.GroupName, x.Name, x.Description, x.Key)));
        }
    }
}
