/*
 * Event data for a selection in the professional document tree, pairing the selected tree item
 * with a folder path. Both values are set in the constructor and stay writable afterwards, and
 * nothing validates either of them.
 */
using System;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Impl
{
    public class ProfessionalDocumentTreeViewIsSelectedEventArg : EventArgs
    {
        private ProfessionalDocumentTreeItem documentNodeObj;
        private string folderPath;

        public ProfessionalDocumentTreeViewIsSelectedEventArg(string folderPath, ProfessionalDocumentTreeItem documentNode)
        {
            this.folderPath = folderPath;
            DocumentNodeObj = documentNode;
        }

        public ProfessionalDocumentTreeItem DocumentNodeObj
        {
            get
            {
                return documentNodeObj;
            }
            set
            {
                documentNodeObj = value;
            }
        }

        public string FolderPath
        {
            get
            {
                return folderPath;
            }
            set
            {
                folderPath = value;
            }
        }
    }
}
