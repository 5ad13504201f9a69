using System.Windows.Controls;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views
{
    /// <summary>
    /// The folder tree of one client; its DataContext is an IDocumentFolderTreeViewVM.
    /// </summary>
    public partial class DocumentFolderTreeView : UserControl
    {
        public DocumentFolderTreeView()
        {
            InitializeComponent();
        }
    }
}
