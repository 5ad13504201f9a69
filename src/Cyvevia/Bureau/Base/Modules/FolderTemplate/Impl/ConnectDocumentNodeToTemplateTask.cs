/*
 * Connects a document node to its client's folder template only when a template path of the node's
 * client equals the node's path, ignoring case under the current culture. It then sets the
 * folder-template flag for the node's id through the shared template service.
 */
using System;
using System.Linq;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.FolderTemplates.Impl;

namespace Cyvevia.Bureau.Base.Modules.FolderTemplate.Impl
{
    public class ConnectDocumentNodeToTemplateTask : IConnectDocumentNodeToTemplateTask
    {
        private readonly FolderTemplateOnClientService templates;

        public ConnectDocumentNodeToTemplateTask(FolderTemplateOnClientService templates)
        {
            this.templates = templates;
        }

        public bool Do(DocumentNode node)
        {
            // Single throws when no person, or more than one, has the node's ClientFk, so the
            // method never returns false for such a node.
            var client = templates.Context.People.Single(x => x.Id == node.ClientFk);
            if (!templates.TemplatePaths(client).Any(x => string.Equals(x.Path, node.Path, StringComparison.CurrentCultureIgnoreCase)))
            {
                return false;
            }

            templates.SetFolderTemplateFlag(node.Id, true);
            return true;
        }
    }
}
