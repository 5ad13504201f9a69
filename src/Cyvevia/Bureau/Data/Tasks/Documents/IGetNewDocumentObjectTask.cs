using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Data.Tasks.Documents
{
    public interface IGetNewDocumentObjectTask
    {
        /// <summary>
        /// A new, unsaved document for a file in the node, created and updated now by the administrator.
        /// </summary>
        Document Do(string fileName, int documentNodeFk, int adminId, string description, int? operationEndMonth, int clientId);
    }
}
