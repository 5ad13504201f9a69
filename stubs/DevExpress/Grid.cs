// Stands in for DevExpress.Xpf.Grid, the DevExpress WPF data grid: only what the module uses.
using System.ComponentModel;
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// The data grid control.
    /// </summary>
    public class GridControl : Control
    {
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
