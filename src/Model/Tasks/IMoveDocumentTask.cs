/*
 * Declares a task taking a document, a parent document node with its full path, and client and
 * administrator ids.
 */
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks
{ 
    public interface IMoveDocumentTask
	{
		void Do(Document selectedDocument, DocumentNode parentDocumentNode, string documentNodeFullPath, int clientId, int adminId);
	}
}
