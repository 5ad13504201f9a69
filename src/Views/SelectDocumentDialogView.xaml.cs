/*
 * Code-behind for the select-document dialog: a double click confirms and closes the window, but
 * only when exactly one document is selected.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views
{
    /// <summary>
    /// Interaction logic for SelectDocumentDialogView.xaml
    /// </summary>
    public partial class SelectDocumentDialogView : UserControl
    {
        public SelectDocumentDialogView()
        {
            InitializeComponent();
        }

        private void Control_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var selectDocumentDialogVm = DataContext as SelectDocumentDialogVM;
            // With zero or several documents selected, the double click does nothing.
            if (selectDocumentDialogVm.DocumentManagerVMB.Value.GetSelectedDocuments().Count == 1)
            {
                // OkClicked is set before CloseWindow so the result is recorded before the window
                // closes.
                selectDocumentDialogVm.OkClicked = true;
                selectDocumentDialogVm.CloseWindow();
            }
        }
    }
}
