/*
 * Clears the folder-template flag for a document node's id through the template service, without
 * looking at the client's template paths, so it runs for any node.
 */
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.FolderTemplates.Impl;

namespace Cyvevia.Bureau.Base.Modules.FolderTemplate.Impl
{
    public class DisconnectDocumentNodeFromTemplateTask : IDisconnectDocumentNodeFromTemplateTask
    {
        private readonly FolderTemplateOnClientService templates;

        public DisconnectDocumentNodeFromTemplateTask(FolderTemplateOnClientService templates)
        {
            this.templates = templates;
        }

        public void Do(DocumentNode node)
        {
            templates.SetFolderTemplateFlag(node.Id, false);
        }
    }
}
