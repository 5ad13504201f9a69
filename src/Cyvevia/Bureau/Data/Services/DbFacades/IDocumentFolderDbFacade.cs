using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Data.Services.DbFacades
{
    /// <summary>
    /// The folder rows (DocumentNodes).
    /// </summary>
    public interface IDocumentFolderDbFacade
    {
        /// <summary>
        /// The client's node with this path relative to the document root, whatever its case; null
        /// if there is none.
        /// </summary>
        DocumentNode GetDocumentNode(int clientId, string relativePath);

        DocumentNode GetDocumentNodeById(int id);
    }
}
