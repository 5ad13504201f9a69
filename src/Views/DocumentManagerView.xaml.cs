using System.Windows.Controls;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views
{
    /// <summary>
    /// The client's document list; its DataContext is a DocumentManagerVM.
    /// </summary>
    public partial class DocumentManagerView : UserControl
    {
        public DocumentManagerView()
        {
            InitializeComponent();
        }
    }
}
