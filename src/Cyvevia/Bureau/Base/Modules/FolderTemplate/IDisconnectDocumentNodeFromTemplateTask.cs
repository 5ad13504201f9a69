using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Base.Modules.FolderTemplate
{
    public interface IDisconnectDocumentNodeFromTemplateTask
    {
        /// <summary>
        /// Marks the node as no folder of a template.
        /// </summary>
        void Do(DocumentNode node);
    }
}
