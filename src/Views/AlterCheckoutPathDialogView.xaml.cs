using System.Windows.Controls;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views
{
    /// <summary>
    /// The dialog that changes the administrator's checkout folder.
    /// </summary>
    public partial class AlterCheckoutPathDialogView : UserControl
    {
        public AlterCheckoutPathDialogView()
        {
            InitializeComponent();
        }
    }
}
