using System.Windows;
using System.Windows.Controls;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views
{
    public partial class ProfessionalDocumentTemplateTreeView : UserControl
    {
        public ProfessionalDocumentTemplateTreeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A TreeView's selected item can't be bound, so a click hands the chosen item to the view model here.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (DataContext is IProfessionalDocumentTemplateTreeVM viewModel && e.NewValue is IProfessionalDocumentTemplateTreeViewItemVM item)
            {
                viewModel.SelectedFolderTreeViewItemB.Value = item;
            }
        }
    }
}
