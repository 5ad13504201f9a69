using System.Windows.Controls;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views
{
    /// <summary>
    /// The dialog that chooses a client's folder template; its DataContext is an
    /// IManageFolderTemplateOnClientVM.
    /// </summary>
    public partial class ManageFolderTemplateOnClientView : UserControl
    {
        public ManageFolderTemplateOnClientView()
        {
            InitializeComponent();
        }
    }
}
