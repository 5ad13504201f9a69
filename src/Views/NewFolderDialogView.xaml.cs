using System.Windows.Controls;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views
{
    /// <summary>
    /// The new-folder dialog; its DataContext is an INewFolderDialogVM.
    /// </summary>
    public partial class NewFolderDialogView : UserControl
    {
        public NewFolderDialogView()
        {
            InitializeComponent();
        }
    }
}
