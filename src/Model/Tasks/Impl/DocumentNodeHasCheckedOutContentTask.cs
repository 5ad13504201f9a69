/*
 * Reports whether a folder node, or any node below it, contains a checked-out document. Get
 * reloads the node by id from the data facade and returns false when the lookup gives null.
 * GetSubnodes checks the node's own documents and then recurses depth-first through
 * GetDocumentSubNodes, stopping at the first hit.
 */
using System.Linq;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks.Impl
{

    class DocumentNodeHasCheckedOutContentTask : IDocumentNodeHasCheckedOutContentTask 
    {
        private readonly IDocumentDataFacade documentDataFacade;
        public DocumentNodeHasCheckedOutContentTask(ISetupConfigurator setupConfigurator)
        {
            documentDataFacade = setupConfigurator.Resolve<IDocumentDataFacade>();
        }

        public bool Get(DocumentNode documentNode)
        {
            // The node is reloaded by id, so the check uses the documents returned by the facade
            // rather than those on the passed object.
            var selectedDocumentNode = documentDataFacade.GetDocumentNode(documentNode.Id);

            return selectedDocumentNode != null && GetSubnodes(selectedDocumentNode);

        }

        /// <summary>
        /// Recursive; it makes one GetDocumentSubNodes call per visited node and returns as soon as
        /// any node holds a checked-out document.
        /// </summary>
        private bool GetSubnodes(DocumentNode documentNode)
        {
            if (documentNode.Documents.Any(y => y.IsCheckedOut))
            {
                return true;
            }

            //check childnodes if any where checkedout..
            foreach (var node in documentDataFacade.GetDocumentSubNodes(documentNode.Id))
            {
                if (GetSubnodes(node))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
