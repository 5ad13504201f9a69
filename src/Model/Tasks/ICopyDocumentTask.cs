/*
 * Declares a task returning a Document for a source document, administrator id and client id.
 */
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks
{
	public interface ICopyDocumentTask
	{
		Document Do(Document documentToCopy, int adminId, int clientId);
	}
}
