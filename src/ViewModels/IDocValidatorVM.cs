/*
 * Declares a document validator view model: it checks a client's documents against a root path,
 * both synchronously and asynchronously, lists document models with a selected item and a message,
 * and shows itself as a titled dialog given a save callback.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Modules.ClientModule.Source.Model.Modules.Tabs.DocumentsTab.Model.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
	public interface IDocValidatorVM
	{
		bool ShowDialog(object view, System.Func<bool> saveCommunication, string Title);

		bool Do(List<Document> documentNodes, string rootPath, int clientId);

		IBoundCollection<DocumentModel> DocumentsListB { get; set; }
		IBoundProperty<DocumentModel> SelectedDocumentItemB { get; set; }

		IBoundProperty<string> MessageB { get; set; }

		Task<List<Document>> GetInvalidDocumentsListAsync(int clientId, string rootPath);
	}
}
