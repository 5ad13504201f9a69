// Stands in for Microsoft.Office.Interop.Word, the interop assembly of Word (a host program, reached through its
// COM class id, so these interfaces are never implemented here): only the members the module calls.
using System.Collections;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// A running Word.
    /// </summary>
    public interface Application
    {
        bool Visible { get; set; }
        Application Application { get; }
        Documents Documents { get; }
        Document ActiveDocument { get; }
        Selection Selection { get; }
        Dialogs Dialogs { get; }
        void Activate();
        void Quit(ref object saveChanges, ref object option2, ref object option3);
        void Quit(object saveChanges, object option2, object option3);
    }

    /// <summary>
    /// The open documents.
    /// </summary>
    public interface Documents
    {
        Document Open(object fileName);
    }

    /// <summary>
    /// One open document; Shapes and Sections enumerate Shape and Section.
    /// </summary>
    public interface Document
    {
        string Name { get; }
        string Path { get; }
        IEnumerable Shapes { get; }
        IEnumerable Sections { get; }
        Range Range();
        void SaveAs(ref object fileName, ref object option2, ref object option3, ref object option4,
            ref object option5, ref object option6, ref object option7, ref object option8, ref object option9,
            ref object option10, ref object option11, ref object option12, ref object option13,
            ref object option14, ref object option15, ref object option16);
        void Close(ref object saveChanges, ref object option2, ref object option3);
        void Close();
        void Save();
    }

    /// <summary>
    /// A stretch of text; ShapeRange enumerates the Shapes anchored in it.
    /// </summary>
    public interface Range
    {
        string Text { get; set; }
        Find Find { get; }
        IEnumerable ShapeRange { get; }
        void WholeStory();
    }

    /// <summary>
    /// The current selection.
    /// </summary>
    public interface Selection
    {
        Find Find { get; }
    }

    /// <summary>
    /// Find and replace over a range or the selection.
    /// </summary>
    public interface Find
    {
        string Text { get; set; }
        bool MatchWildcards { get; set; }
        Replacement Replacement { get; }
        void ClearFormatting();
        void Execute(ref object Replace);
    }

    /// <summary>
    /// The replacement side of a Find.
    /// </summary>
    public interface Replacement
    {
        string Text { get; set; }
        void ClearFormatting();
    }

    /// <summary>
    /// A section of a document with its headers and footers.
    /// </summary>
    public interface Section
    {
        HeadersFooters Headers { get; }
        HeadersFooters Footers { get; }
    }

    public interface HeadersFooters
    {
        HeaderFooter this[WdHeaderFooterIndex index] { get; }
    }

    public interface HeaderFooter
    {
        Range Range { get; }
    }

    /// <summary>
    /// A drawing shape; its TextFrame holds its text.
    /// </summary>
    public interface Shape
    {
        TextFrame TextFrame { get; }
    }

    public interface TextFrame
    {
        /// <summary>
        /// Non-zero when the frame holds text.
        /// </summary>
        int HasText { get; }
        Range TextRange { get; }
    }

    public interface Dialogs
    {
        Dialog this[WdWordDialog index] { get; }
    }

    /// <summary>
    /// One of Word's built-in dialogs; Show gives -1 when the user confirms.
    /// </summary>
    public interface Dialog
    {
        int Show();
    }

    public enum WdReplace
    {
        wdReplaceAll
    }

    public enum WdHeaderFooterIndex
    {
        wdHeaderFooterPrimary
    }

    public enum WdWordDialog
    {
        wdDialogFileNew
    }
}
