/*
 * Code-behind for the rename-folder dialog that focuses the name box once loaded and seeds it from
 * the view model's new-name value.
 */
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;

using System.Windows;
using System.Windows.Controls;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views
{
    /// <summary>
    /// Interaction logic for RenameFolderDialogView.xaml
    /// </summary>
    public partial class RenameFolderDialogView : UserControl
    {
        public RenameFolderDialogView()
        {
            this.InitializeComponent();

            this.Loaded += (s, e) =>
                { this.txtNewFolderName.Focus(); };
        }

        private void txtNewFolderName_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as IRenameFolderDialogVM;

            if (vm != null)
            {
                this.txtNewFolderName.Text = vm.NewNameB.Value;

                // Guards Length against a null name; for a name such as "Reports" the caret lands
                // at index 7, after the last character.
                if (vm.NewNameB.Value != null)
                    this.txtNewFolderName.CaretIndex = vm.NewNameB.Value.Length;
            }
        }
    }
}
