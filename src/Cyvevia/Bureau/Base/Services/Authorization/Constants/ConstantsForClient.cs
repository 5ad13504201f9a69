namespace Cyvevia.Bureau.Base.Services.Authorization.Constants
{
    /// <summary>
    /// Authorization keys of the client module, checked with IAppServices.CheckAuthorization.
    /// </summary>
    public static class ConstantsForClient
    {
        /// <summary>
        /// May choose the folder template of the clients the user is responsible for.
        /// </summary>
        public const string AuthAdministrateFolderTemplateOnOwnClients = "E4CED7C1-6F0A-4C65-AC7F-1AF4E829D72D";

        /// <summary>
        /// May choose the folder template of any client.
        /// </summary>
        public const string AuthAdministrateFolderTemplateOnAllClients = "4892B10B-7F93-4C43-9CCF-80FB4C759A94";
    }
}
