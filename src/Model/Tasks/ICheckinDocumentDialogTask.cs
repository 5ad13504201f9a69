/*
 * Declares a task that shows a dialog for a client, given the document data facade to use.
 */
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks
{
	public interface ICheckinDocumentDialogTask
	{
		void Show(Person client, IDocumentDataFacade documentDataFacade);
	}
}
