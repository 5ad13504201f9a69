using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Data.Services.FolderTemplates
{
    public interface IClearFolderTemplateFlagsOnClientService
    {
        /// <summary>
        /// Marks none of the client's folders as template folders; the folders stay.
        /// </summary>
        void ClearFolderTemplateFlags(Person client);
    }
}
