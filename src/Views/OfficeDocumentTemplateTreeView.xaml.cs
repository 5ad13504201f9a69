/*
 * A WPF UserControl; the constructor's InitializeComponent call builds it from its XAML markup.
 */
using System.Windows.Controls;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views
{
    public partial class OfficeDocumentTemplateTreeView : UserControl
    {
        public OfficeDocumentTemplateTreeView()
        {
            InitializeComponent();
        }
    }
}
