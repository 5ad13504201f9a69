/*
 * Holds a Document and exposes four commands for deleting, renaming, changing the parent node and
 * opening a file dialog. The class assigns none of these command properties itself, so whoever
 * creates the model must set them before binding.
 */
using Microsoft.Win32;
using Cyvevia.Bureau.Data.Entities.Impl;
using System.Windows;
using System.Windows.Input;

namespace Cyvevia.Bureau.Modules.ClientModule.Source.Model.Modules.Tabs.DocumentsTab.Model.Impl
{
    public class DocumentModel
    {
        public DocumentModel()    {    }

        public Document DocumentObject { get; set; }

        private void DeleteDocumentCommandExecute()
        {

        }

        public ICommand DeleteDocumentCommand { get; set; }

        public ICommand ChangeParentDocumentNodeCommand { get; set; }
        private void ChangeParentDocumentNode()
        {

        }


        public ICommand RenameDocument { get; set; }



        public ICommand OpenFileDialogCommand { get; set; }
    }
}
