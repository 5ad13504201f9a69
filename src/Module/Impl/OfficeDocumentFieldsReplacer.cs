/*
 * Fills placeholder text in Word and Excel files by driving the Office applications through COM.
 * ReplaceFields chooses a handler from the file extension, keeps a wait cursor running until it
 * returns, logs any COMException and shows an error dialog before returning false, and rethrows
 * every other exception. Each handler starts a hidden application instance, runs every key/value
 * pair as a find-and-replace over the body, and when extended is true also over shapes, headers
 * and footers. It then saves and closes the file, and in a finally block quits the instance and
 * releases its COM objects. ProcessWordFile attaches a "UserMessage" entry to failures, which
 * ReplaceFields adds to its log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;
using Cyvevia.Base.Services;
using Cyvevia.Base.Services.DialogService;
using Word = Microsoft.Office.Interop.Word;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using DialogService = Cyvevia.Base.Services.DialogService;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Module.Impl
{
    public class OfficeDocumentFieldsReplacer : IOfficeDocumentFieldsReplacer
    {

        /// <summary>
        /// Passed for the optional arguments of Word's Quit so those parameters keep their
        /// defaults.
        /// </summary>
        private object missingValue = System.Reflection.Missing.Value;

        /// <summary>
        /// The logger is named after the declaring type, so its entries carry this class's name.
        /// </summary>
        private static log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Releases a runtime-callable wrapper and reports a failure in a dialog instead of
        /// throwing, so a cleanup error does not hide the exception that led to the finally block.
        /// Null is skipped, which lets callers pass objects that were never assigned.
        /// </summary>
        private static void ReleaseObject(object obj)
        {
            if (obj != null)
            {
                try
                {
                    Marshal.ReleaseComObject(obj);
                    obj = null;

                }
                catch (Exception ex)
                {
                    obj = null;
                    DialogService.DialogProvider.MessageBox.Ok.Show(string.Format("{0} {1}", ResourcesDocumentManagerModule.Exception_Occured_While_Releasing_Object, ex.ToString()), "", DialogServiceIconEnum.Error);

                }
                finally
                {
                    // Collect runs first so unreachable wrappers are queued for finalization.
                    // WaitForPendingFinalizers then blocks until those finalizers have run.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
        }

        /// <summary>
        /// Returns true only after a .xls, .xlsx, .doc or .docx file has been processed. It returns
        /// false for any other extension or after a COMException. For "a.b.XLSX" the last dot gives
        /// ".xlsx", which goes to Excel.
        /// </summary>
        public bool ReplaceFields(string documentFilePath, bool extended, IEnumerable<KeyValuePair<string, string>> fieldsWithValues)
        {
            // The token from StartTracking must reach Finished on every exit path, so each return
            // and each catch calls Finished itself.
            var guidQ = WaitCursor.Instance.StartTracking();
            try
            {
                // ToLower makes the match case-insensitive, so ".DOCX" is handled like ".docx". A
                // path with no '.' makes LastIndexOf return -1, and Substring then throws
                // ArgumentOutOfRangeException, which is rethrown after the wait cursor is finished.
                string extension = documentFilePath.Substring(documentFilePath.LastIndexOf('.')).ToLower();
                switch (extension)
                {
                    case ".xls":
                    case ".xlsx":
                        ProcessExcelFile(documentFilePath, extended, fieldsWithValues);
                        WaitCursor.Instance.Finished(guidQ);
                        return true;
                    case ".doc":
                    case ".docx":
                        ProcessWordFile(documentFilePath, extended, fieldsWithValues);
                        WaitCursor.Instance.Finished(guidQ);
                        return true;
                }
                WaitCursor.Instance.Finished(guidQ);
                return false;
            }
            catch (COMException ex)
            {
                WaitCursor.Instance.Finished(guidQ);
                // Only ProcessWordFile sets "UserMessage", so a COM failure from the Excel path is
                // logged without the failing key and value.
                if (ex.Data.Contains("UserMessage"))
                {
                    // ToString("X") writes the HRESULT in hex. For example, an HResult of -1 is
                    // logged as FFFFFFFF.
                    Log.Error("HRESULT: " + ex.HResult.ToString("X") + Environment.NewLine + ExceptionHelper.GetExceptionInformation(ex) + Environment.NewLine + ex.Data["UserMessage"].ToString());
                }
                else
                {
                    Log.Error("HRESULT: " + ex.HResult.ToString("X") + Environment.NewLine + ExceptionHelper.GetExceptionInformation(ex) + Environment.NewLine);
                }
                DialogService.DialogProvider.MessageBox.Ok.Show(ResourcesDocumentManagerModule.An_Error_Occurred_While_Processing_Template_Document_Please_Try_Again, "", DialogServiceIconEnum.Error);
                return false;
            }
            catch (Exception)
            {
                WaitCursor.Instance.Finished(guidQ);
                throw;
            }
        }

        /// <summary>
        /// HasText is a numeric flag, and any nonzero value means the frame holds text. IndexOf is
        /// culture-sensitive but Replace is ordinal, so the comparison of the old and new text
        /// keeps an unchanged string from being written back.
        /// </summary>
        private void HandelShades(Microsoft.Office.Interop.Word.Shape shape, string searchFor, string replaceWith)
        {
            if (shape.TextFrame.HasText != 0)
            {
                var shapeText = shape.TextFrame.TextRange.Text;
                if (shapeText.IndexOf(searchFor) > -1)
                {
                    var newshapeText = shapeText.Replace(searchFor, replaceWith);
                    if (shapeText != newshapeText)
                    {
                        shape.TextFrame.TextRange.Text = newshapeText;
                    }
                }
            }
        }

        /// <summary>
        /// Only shapes of type msoTextBox are handled, so other shapes keep their text. Passing
        /// Missing for both Characters arguments selects the whole text of the frame.
        /// </summary>
        private void HandelShades(Microsoft.Office.Interop.Excel.Shape shape, string searchFor, string replaceWith)
        {
            if (shape.Type == Microsoft.Office.Core.MsoShapeType.msoTextBox)
            {
                var shapeText = shape.TextFrame.Characters(Type.Missing, Type.Missing).Text;
                if (shapeText.IndexOf(searchFor) > -1)
                {
                    var newshapeText = shapeText.Replace(searchFor, replaceWith);
                    if (shapeText != newshapeText)
                    {
                        shape.TextFrame.Characters(Type.Missing, Type.Missing).Text = newshapeText;
                    }
                }
            }
        }

        /// <summary>
        /// Clearing formatting and turning wildcards off keep earlier Find settings from carrying
        /// into this search, so '*' or '?' in a key is matched literally. wdReplaceAll replaces
        /// every match inside the given range only.
        /// </summary>
        private void HandelRange(Microsoft.Office.Interop.Word.Range range, string searchFor, string replaceWith)
        {
            range.Find.ClearFormatting();
            range.Find.MatchWildcards = false;
            range.Find.Text = searchFor;
            range.Find.Replacement.ClearFormatting();
            range.Find.Replacement.Text = replaceWith;
            object replaceAll = Word.WdReplace.wdReplaceAll;
            range.Find.Execute(Replace: ref replaceAll);
        }


        private void ProcessWordFile(string wordDocumentFilePath, bool extended, IEnumerable<KeyValuePair<string, string>> fieldsWithValues)
        {

            // Starts a separate application instance from its class id and casts it to
            // Word.Application. The finally block below quits and releases that instance.
            var wordApp = (Word.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new System.Guid("000209FF-0000-0000-C000-000000000046")));
            try
            {
                wordApp.Visible = false;
                Word.Document doc = wordApp.Documents.Open(wordDocumentFilePath);
                doc.Range().WholeStory();
                foreach (var kv in fieldsWithValues)
                {
                    var searchFor = kv.Key;
                    var replaceWith = kv.Value;

                    try
                    {
                        // The body replacement runs through the application's Selection, not a
                        // Range, so it covers whatever that selection spans in the opened
                        // document.
                        var find = wordApp.Selection.Find;
                        find.ClearFormatting();
                        find.Text = searchFor;
                        find.Replacement.ClearFormatting();
                        find.Replacement.Text = replaceWith;

                        object replaceAll = Word.WdReplace.wdReplaceAll;

                        find.Execute(Replace: ref replaceAll);

                        // Only the primary header and footer of each section are searched, so
                        // first-page and even-page variants are left as they are.
                        if (extended)
                        {
                            foreach (Microsoft.Office.Interop.Word.Shape shape in doc.Shapes)
                            {
                                HandelShades(shape, searchFor, replaceWith);
                            }
                            foreach (Microsoft.Office.Interop.Word.Section section in wordApp.ActiveDocument.Sections)
                            {
                                var headerRange = section.Headers[Word.WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;
                                HandelRange(headerRange, searchFor, replaceWith);

                                // Shapes anchored in the header range are handled separately,
                                // because the range's Find does not change text inside text
                                // frames.
                                foreach (Microsoft.Office.Interop.Word.Shape shape in headerRange.ShapeRange)
                                {
                                    HandelShades(shape, searchFor, replaceWith);
                                }

                                var footerRange = section.Footers[Word.WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;
                                HandelRange(footerRange, searchFor, replaceWith);

                                foreach (Microsoft.Office.Interop.Word.Shape shape in footerRange.ShapeRange)
                                {
                                    HandelShades(shape, searchFor, replaceWith);
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        // Tags the exception with the key and value that failed. The rethrow keeps
                        // the original stack trace, and ReplaceFields writes the tag to the log.
                        ex.Data.Add("UserMessage", "An error occurred while handling data (" + searchFor + "): " + replaceWith);
                        throw;
                    }
                }
                doc = wordApp.ActiveDocument;
                doc.Save();
                doc.Close();
            }
            finally
            {
                {
                    // Runs even when a replacement throws, so no hidden Word instance is left
                    // behind. The document is saved above; quitting with false discards the
                    // changes of a failed run.
                    var doNotSaveChanges = false;
                    wordApp.Application.Quit(doNotSaveChanges, missingValue, missingValue);
                    // Releases the wrapper only after Quit, so the instance has already been told
                    // to close.
                    ReleaseObject(wordApp);

                }
            }
        }


        private void ProcessExcelFile(string excelDocumentFilePath, bool extended, IEnumerable<KeyValuePair<string, string>> fieldsWithValues)
        {
            // Starts a separate application instance from its class id, in the same way as the
            // Word path.
            var excelApp = (Excel.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new System.Guid("00024500-0000-0000-C000-000000000046")));
            {
                excelApp.Visible = false;
                // Hiding alerts keeps Save, Close and Quit from showing prompts that a hidden
                // instance would wait on with no visible window.
                excelApp.DisplayAlerts = false;

                // Workbooks and the workbook are stored in variables so that finally can release
                // each wrapper. wd starts as null, so if Open throws, ReleaseObject skips it.
                Excel.Workbooks wbs = excelApp.Workbooks;
                Excel.Workbook wd = null;
                Excel.Worksheet sheetFrom;
                try
                {
                    wd = wbs.Open(excelDocumentFilePath, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                    foreach (object o in wd.Worksheets)
                    {
                        // Each item from the sheet collection is type-checked before the cast to
                        // Worksheet.
                        if (o is Excel.Worksheet)
                        {
                            sheetFrom = (Excel.Worksheet)o;
                            // Sheets whose used range has fewer than two cells are skipped
                            // completely, including their shapes and headers. A sheet with only A1
                            // filled has a Count of 1 and stays unchanged.
                            if (sheetFrom.UsedRange.Count >= 2)
                            {
                                foreach (var kv in fieldsWithValues)
                                {
                                    var searchFor = kv.Key;
                                    var replaceWith = kv.Value;

                                    // The Missing arguments leave Replace's match options at the
                                    // application's defaults. It acts on every cell of the sheet.
                                    sheetFrom.Cells.Replace(searchFor, replaceWith, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);

                                    if (extended)
                                    {
                                        foreach (Microsoft.Office.Interop.Excel.Shape shape in sheetFrom.Shapes)
                                        {
                                            HandelShades(shape, searchFor, replaceWith);
                                        }
                                        // Each header and footer part is rewritten only when it is
                                        // non-empty, and ordinal Replace makes the match
                                        // case-sensitive. "{Name}" is replaced, but "{name}" is
                                        // not.
                                        if (sheetFrom.PageSetup.LeftHeader.Length > 0)
                                        {
                                            sheetFrom.PageSetup.LeftHeader = sheetFrom.PageSetup.LeftHeader.Replace(searchFor, replaceWith);
                                        }
                                        if (sheetFrom.PageSetup.CenterHeader.Length > 0)
                                        {
                                            sheetFrom.PageSetup.CenterHeader = sheetFrom.PageSetup.CenterHeader.Replace(searchFor, replaceWith);
                                        }
                                        if (sheetFrom.PageSetup.RightHeader.Length > 0)
                                        {
                                            sheetFrom.PageSetup.RightHeader = sheetFrom.PageSetup.RightHeader.Replace(searchFor, replaceWith);
                                        }
                                        if (sheetFrom.PageSetup.LeftFooter.Length > 0)
                                        {
                                            sheetFrom.PageSetup.LeftFooter = sheetFrom.PageSetup.LeftFooter.Replace(searchFor, replaceWith);
                                        }
                                        if (sheetFrom.PageSetup.CenterFooter.Length > 0)
                                        {
                                            sheetFrom.PageSetup.CenterFooter = sheetFrom.PageSetup.CenterFooter.Replace(searchFor, replaceWith);
                                        }
                                        if (sheetFrom.PageSetup.RightFooter.Length > 0)
                                        {
                                            sheetFrom.PageSetup.RightFooter = sheetFrom.PageSetup.RightFooter.Replace(searchFor, replaceWith);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The workbook is saved and closed, and then the collection is closed, before
                    // the finally block quits the instance.
                    wd.Save();
                    wd.Close(Missing.Value, Missing.Value, Missing.Value);
                    wbs.Close();
                }
                finally
                {
                    if (excelApp != null)
                    {
                        // Quit runs before the wrappers are released. Releasing goes from the
                        // workbook to the collection to the application, child objects before
                        // their owner.
                        excelApp.Quit();
                    }
                    ReleaseObject(wd);
                    ReleaseObject(wbs);
                    ReleaseObject(excelApp);
                }
            }
        }

        public void OpenDocument(string filePath)
        {
            // Hands the path to Process.Start without any replacement or COM automation. The
            // returned Process object is not kept.
            System.Diagnostics.Process.Start(filePath);
        }
    }
}
