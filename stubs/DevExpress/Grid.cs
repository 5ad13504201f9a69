// Stands in for DevExpress.Xpf.Grid, the DevExpress WPF data grid: only what the module uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// The data grid control: a DataGrid whose selected rows, sort and search text can be bound.
    /// Columns sort and search by their SortMemberPath.
    /// </summary>
    public class GridControl : DataGrid
    {
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(
            nameof(SelectedItems), typeof(IList), typeof(GridControl));

        public static readonly DependencyProperty SortInfoProperty = DependencyProperty.Register(
            nameof(SortInfo), typeof(IList<GridSortInfo>), typeof(GridControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((GridControl)d).ApplySort()));

        public static readonly DependencyProperty SearchStringProperty = DependencyProperty.Register(
            nameof(SearchString), typeof(string), typeof(GridControl),
            new FrameworkPropertyMetadata(null, (d, e) => ((GridControl)d).ApplySearch()));

        /// <summary>
        /// A list kept equal to the selected rows.
        /// </summary>
        public new IList SelectedItems
        {
            get { return (IList)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        /// <summary>
        /// The sort columns; set when the user sorts by a column header.
        /// </summary>
        public IList<GridSortInfo> SortInfo
        {
            get { return (IList<GridSortInfo>)GetValue(SortInfoProperty); }
            set { SetValue(SortInfoProperty, value); }
        }

        /// <summary>
        /// Shows only the rows where some column's text contains it (case ignored).
        /// </summary>
        public string SearchString
        {
            get { return (string)GetValue(SearchStringProperty); }
            set { SetValue(SearchStringProperty, value); }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            var list = SelectedItems;
            if (list == null)
            {
                return;
            }

            foreach (var item in e.RemovedItems)
            {
                list.Remove(item);
            }

            foreach (var item in e.AddedItems)
            {
                if (!list.Contains(item))
                {
                    list.Add(item);
                }
            }
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            ApplySort();
            ApplySearch();
        }

        protected override void OnSorting(DataGridSortingEventArgs e)
        {
            base.OnSorting(e);
            var info = new GridSortInfo(e.Column.SortMemberPath, e.Column.SortDirection ?? ListSortDirection.Ascending);
            SetCurrentValue(SortInfoProperty, new List<GridSortInfo> { info });
        }

        private void ApplySort()
        {
            Items.SortDescriptions.Clear();
            foreach (var column in Columns)
            {
                column.SortDirection = null;
            }

            foreach (var info in SortInfo ?? new GridSortInfo[0])
            {
                Items.SortDescriptions.Add(new SortDescription(info.FieldName, info.SortOrder));
                var column = Columns.FirstOrDefault(c => c.SortMemberPath == info.FieldName);
                if (column != null)
                {
                    column.SortDirection = info.SortOrder;
                }
            }
        }

        private void ApplySearch()
        {
            var text = SearchString;
            Items.Filter = string.IsNullOrEmpty(text)
                ? (Predicate<object>)null
                : item => Columns.Any(c => CellText(item, c.SortMemberPath).IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }

        /// <summary>
        /// The value at a dotted property path of the item, as text ("" when the path is missing).
        /// </summary>
        private static string CellText(object item, string path)
        {
            foreach (var name in (path ?? string.Empty).Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
            {
                item = item?.GetType().GetProperty(name)?.GetValue(item);
            }

            return string.IsNullOrEmpty(path) ? string.Empty : Convert.ToString(item);
        }
    }

    /// <summary>
    /// One sort column of a grid: the field it sorts by and the direction.
    /// </summary>
    public class GridSortInfo
    {
        public GridSortInfo(string fieldName, ListSortDirection sortOrder)
        {
            FieldName = fieldName;
            SortOrder = sortOrder;
        }

        public string FieldName { get; }
        public ListSortDirection SortOrder { get; }
    }
}
