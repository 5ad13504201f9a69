using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Base.Modules.FolderTemplate
{
    public interface IConnectDocumentNodeToTemplateTask
    {
        /// <summary>
        /// Marks the node as a folder of the client's template; false if the template has no folder
        /// at its path.
        /// </summary>
        bool Do(DocumentNode node);
    }
}
