/*
 * Declares a move task with two entry points, one between tree view items and one between document
 * nodes with full source and destination paths, both returning success.
 */
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks
{
	public interface IMoveDocumentNodeTask
	{
		bool Do(FolderTreeViewItemVM treeViewDragItem, FolderTreeViewItemVM treeViewItemsDestination);

		bool MoveFolder(DocumentNode sourceDocumentNode, DocumentNode destinationDocumentNode, string sourceFullPath, string destinationFullPath);
	}
}
