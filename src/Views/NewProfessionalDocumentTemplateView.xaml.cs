/*
 * Code-behind for a WPF UserControl that only calls InitializeComponent to load its XAML.
 */
using System.Windows.Controls;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views
{
    public partial class NewProfessionalDocumentTemplateView : UserControl
    {
        public NewProfessionalDocumentTemplateView()
        {
            InitializeComponent();
        }
    }
}
