/*
 * Holds the module's display name, read from resources when the type is initialized, and the key
 * of the undo-another-administrator's-checkout authorization.
 */
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Module
{
    public static class ConstantsForDocumentManagerModule
    {
        public static string Name = ResourcesDocumentManagerModule.Document_Manager;

        public const string AuthToUnDoAnotherAdministratorCheckedOutDocuments = "73FCD451-254D-4B15-802F-37A8257FFD3A";
    }
}
