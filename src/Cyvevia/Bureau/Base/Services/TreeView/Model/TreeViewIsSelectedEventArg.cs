using System;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Base.Services.TreeView.Model
{
    /// <summary>
    /// Raised when a folder is selected in the folder tree; carries its node and its full path.
    /// </summary>
    public class TreeViewIsSelectedEventArg : EventArgs
    {
        public TreeViewIsSelectedEventArg(string folderPath, DocumentNode documentNode)
        {
            FolderPath = folderPath;
            DocumentNodeObj = documentNode;
        }

        public string FolderPath { get; }

        public DocumentNode DocumentNodeObj { get; }
    }
}
