// Stands in for Microsoft.Office.Interop.Excel, the interop assembly of Excel (a host program, reached through its
// COM class id, so these interfaces are never implemented here): only the members the module calls.
using System.Collections;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// A running Excel.
    /// </summary>
    public interface Application
    {
        bool Visible { get; set; }
        bool DisplayAlerts { get; set; }
        Workbooks Workbooks { get; }
        void Quit();
    }

    /// <summary>
    /// The open workbooks; the arguments after the file name are Excel's optional settings, in order.
    /// </summary>
    public interface Workbooks
    {
        Workbook Open(string fileName, params object[] options);
        Workbook Add(object template);
        void Close();
    }

    /// <summary>
    /// One open workbook; Worksheets enumerates its sheets.
    /// </summary>
    public interface Workbook
    {
        string FullName { get; }
        string Name { get; }
        IEnumerable Worksheets { get; }
        void SaveAs(object fileName, params object[] options);
        void Save();
        void Close(object saveChanges, object option2, object option3);
    }

    /// <summary>
    /// One sheet; Shapes enumerates Shape.
    /// </summary>
    public interface Worksheet
    {
        Range UsedRange { get; }
        Range Cells { get; }
        IEnumerable Shapes { get; }
        PageSetup PageSetup { get; }
    }

    /// <summary>
    /// A block of cells.
    /// </summary>
    public interface Range
    {
        int Count { get; }
        void Replace(object what, object replacement, params object[] options);
    }

    /// <summary>
    /// The printed header and footer texts of a sheet.
    /// </summary>
    public interface PageSetup
    {
        string LeftHeader { get; set; }
        string CenterHeader { get; set; }
        string RightHeader { get; set; }
        string LeftFooter { get; set; }
        string CenterFooter { get; set; }
        string RightFooter { get; set; }
    }

    public interface Shape
    {
        MsoShapeType Type { get; }
        TextFrame TextFrame { get; }
    }

    public interface TextFrame
    {
        /// <summary>
        /// Missing start and length take every character.
        /// </summary>
        Characters Characters(object start, object length);
    }

    public interface Characters
    {
        string Text { get; set; }
    }

    public enum XlPlatform
    {
        xlWindows
    }

    public enum XlFileFormat
    {
        xlOpenXMLWorkbook
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange
    }
}
