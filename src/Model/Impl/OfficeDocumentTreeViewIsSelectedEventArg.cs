using System;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Impl
{
    /// <summary>
    /// Raised when a node is selected in the office template tree; carries the node and its path.
    /// </summary>
    public class OfficeDocumentTreeViewIsSelectedEventArg : EventArgs
    {
        public OfficeDocumentTreeViewIsSelectedEventArg(string folderPath, OfficeDocumentTreeItem documentNode)
        {
            FolderPath = folderPath;
            DocumentNodeObj = documentNode;
        }

        public OfficeDocumentTreeItem DocumentNodeObj { get; set; }

        public string FolderPath { get; set; }
    }
}
