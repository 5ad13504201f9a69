using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Data.Services.FolderTemplates
{
    /// <summary>
    /// Gives a client the folders of its folder template, creating those it lacks and marking them
    /// as template folders.
    /// </summary>
    public interface IApplyFolderTemplateOnClientService
    {
        /// <summary>
        /// The template's folders below the client's top folder.
        /// </summary>
        void ApplyRegularFolders(Person client);

        /// <summary>
        /// A folder per fiscal year of the client, named after it, with the template's year folders.
        /// </summary>
        void ApplyYearFolders(Person client);
    }
}
