using System.Windows.Controls;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views
{
    /// <summary>
    /// The checkout panel: documents and folders dropped on it wait for checkout.
    /// </summary>
    public partial class DocumentCheckoutView : UserControl
    {
        public DocumentCheckoutView()
        {
            InitializeComponent();
        }
    }
}
