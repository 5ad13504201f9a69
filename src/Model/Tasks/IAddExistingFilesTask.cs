/*
 * Declares a boolean-returning task over a document node and folder path that also outputs a
 * parent document node.
 */
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks
{
    public interface IAddExistingFilesTask
    {
        bool Do(DocumentNode documentNodeObject, string folderNodePath, int adminId, int clientId, 
            out DocumentNode parentDocumentNode);
    }
}
