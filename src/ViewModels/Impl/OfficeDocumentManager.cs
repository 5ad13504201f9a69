/*
 * Creates new Excel workbooks and Word documents through Office COM automation, saves them under a
 * given name and then launches the saved file. Excel runs hidden: a blank workbook, or a template
 * opened read-only, is saved and closed. The instance then quits and its COM object is released
 * before Process.Start. Word is shown with its New dialog so the user picks what to start from; a
 * cancel quits Word without saving. Each successful path stores the saved file's name in
 * FileNameWithExtension, and the blank-workbook Excel steps retry through ComSafeCall when Excel
 * raises one specific COM error.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using CYVEVIA = Microsoft.Office.Interop;
using System.Reflection;
using System.Threading;
using System.IO;
using Cyvevia.Base.Services.DialogService;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Base.Services;
using System.Runtime.CompilerServices;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using log4net;
using Microsoft.Office.Interop.Word;
using DialogProvider = Cyvevia.Base.Services.DialogService.DialogProvider;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    public class OfficeDocumentManager : IOfficeDocumentManager
    {
        /// <summary>
        /// Value that Dialog.Show returns when the user confirms Word's File New dialog; any other
        /// result is treated as a cancel.
        /// </summary>
        private const int UserPressedOkInWordNewDialog = -1;

        private readonly ISetupConfigurator configurator;
        /// <summary>
        /// Passed for every optional COM parameter left at Office's default; Word's interop takes
        /// these by ref, so this must be a field rather than a constant.
        /// </summary>
        private object missingValue = Missing.Value;

        public OfficeDocumentManager(ISetupConfigurator configurator)
        {
            this.configurator = configurator;
            // Starts empty; only a successful create overwrites it, so after a failure it keeps
            // the previous value.
            FileNameWithExtension = string.Empty;
        }
        public string FileNameWithExtension { get; set; }

        public bool NewOfficeDocument(OfficeDocumentTypeEnum officeDocumentTypeToCreate, string filename)
        {
            bool success = false;
            // Enum values other than Excel and Word fall through and return false without showing
            // anything.
            switch (officeDocumentTypeToCreate)
            {
                case OfficeDocumentTypeEnum.Excel:
                    success = NewMicrosoftExcelWorkbook(filename);
                    break;
                case OfficeDocumentTypeEnum.Word:
                    success = NewMicrosoftWordDocument(filename);
                    break;
            }
            return success;
        }
        public bool NewExcelWorkbookFromTemplate(OfficeDocumentTypeEnum officeDocumentType, string newFileName, string templateFile)
        {
            Microsoft.Office.Interop.Excel.Application excelApplication = null;
            try
            {
                // Instantiates the COM class by CLSID and casts it to the Excel Application
                // interface; unlike LaunchNewExcel, this path makes no ComSafeCall retries.
                excelApplication = (CYVEVIA.Excel.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
                 Microsoft.Office.Interop.Excel.Workbook workbook = null;
                 // The template is opened read-only, so it stays unchanged and the new file comes
                 // only from SaveAs.
                 workbook = excelApplication.Workbooks.Open(templateFile, 0, true, 5, string.Empty,
                                                                       string.Empty, false, CYVEVIA.Excel.XlPlatform.xlWindows, string.Empty,
                                                                       true, false, 0, true,
                                                                       false, false);
                 excelApplication.Visible = false;
                 // Saves in the xlOpenXMLWorkbook (.xlsx) format whatever the template's own
                 // format is.
                 workbook.SaveAs(newFileName, CYVEVIA.Excel.XlFileFormat.xlOpenXMLWorkbook, missingValue, missingValue, missingValue, missingValue, CYVEVIA.Excel.XlSaveAsAccessMode.xlNoChange, missingValue, missingValue, missingValue, missingValue, missingValue);

                // The full path and name are read before Close because the workbook object can't
                // be used afterwards.
                string path = workbook.FullName;
                this.FileNameWithExtension = workbook.Name;
                workbook.Close(true, missingValue, missingValue);
                excelApplication.Quit();
                ReleaseObject(excelApplication);
                // Nulling the local before Process.Start means a failure there reaches the catch
                // with null, and QuitExcel returns at once instead of quitting a released
                // instance.
                excelApplication = null;
                Process.Start(path);
            }
            catch (Exception e)
            {
                // Any failure quits and releases Excel if it is still held, shows the message and
                // returns false; a file already written by SaveAs stays on disk.
                QuitExcel(excelApplication);
                DialogProvider.MessageBox.Ok.Show(e.Message, ResourcesDocumentManagerModule.Create_New_Excel_Template, DialogServiceIconEnum.Error);
                return false;
            }
            return true;
        }
        private bool LaunchNewExcel(string filename)
        {
            string path;
            CYVEVIA.Excel.Application excelApplication = null;
            try
            {
                excelApplication = (CYVEVIA.Excel.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));

                CYVEVIA.Excel.Workbook workbook = null;

                // Each COM step is wrapped separately, so only the step that hit the retryable
                // error is repeated, not the whole sequence.
                ComSafeCall(() =>
                {
                    excelApplication.Visible = false;
                });

                workbook = ComSafeCall(() =>
                {
                    return excelApplication.Workbooks.Add(Missing.Value);
                });

                object fileNameObj = (object)filename;

                ComSafeCall(() =>
                {
                    workbook.SaveAs(fileNameObj, missingValue, missingValue, missingValue, missingValue, missingValue, CYVEVIA.Excel.XlSaveAsAccessMode.xlNoChange, missingValue, missingValue, missingValue, missingValue, missingValue);
                });

                path = ComSafeCall(() =>
                {
                    return workbook.FullName;
                });

                FileNameWithExtension = ComSafeCall(() =>
                {
                    return workbook.Name;
                });

                ComSafeCall(() =>
                {
                    // Closes with default arguments; the workbook was just saved, so it has no
                    // unsaved changes.
                    workbook.Close(Missing.Value, Missing.Value, Missing.Value);
                });

                ComSafeCall(() =>
                {
                    excelApplication.Quit();
                });

                // The release happens only after Quit, so the hidden process can exit;
                // ReleaseObject also forces a garbage collection.
                ReleaseObject(excelApplication);
                excelApplication = null;
                Process.Start(path);
            }
            catch (Exception e)
            {
                // Failures are logged as warnings before the cleanup and the user message.
                Log.Warn(e);
                QuitExcel(excelApplication);
                DialogProvider.MessageBox.Ok.Show(e.Message, ResourcesDocumentManagerModule.Open_New_Excel, DialogServiceIconEnum.Error);
                return false;
            }

            return true;
        }
        /// <summary>
        /// After a failed step: quits and releases the hidden Excel instance, if one is still held.
        /// </summary>
        private static void QuitExcel(CYVEVIA.Excel.Application excelApplication)
        {
            if (excelApplication == null) return;
            // Alerts are turned off so Quit does not stop on a save prompt for a half-made
            // workbook.
            excelApplication.DisplayAlerts = false;
            excelApplication.Quit();
            ReleaseObject(excelApplication);
        }
        private bool NewMicrosoftExcelWorkbook(string filename)
        {
            // An existing target is refused with a warning before Excel is started, so SaveAs
            // never overwrites a file here.
            if (File.Exists(filename) == true)
            {
                DialogProvider.MessageBox.Ok.Show(string.Format(ResourcesDocumentManagerModule.There_Is_Already_A_File_With_The_Same_Name_Enter_Another_Name, filename), string.Empty, DialogServiceIconEnum.Warning);
                return false;
            }
            return this.LaunchNewExcel(filename);
        }
        private bool LaunchNewWord(ref object filename)
        {
            // Word is instantiated by its CLSID and made visible at once, because the user works
            // with its New dialog.
            Microsoft.Office.Interop.Word.Application wordApplication = (Microsoft.Office.Interop.Word.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));
            wordApplication.Visible = true;

            LockFocusOnExternalApplication.AllowSetForegroundWindow();
            Stopwatch sw = Stopwatch.StartNew();
            // Calls Activate repeatedly while Word reports itself not visible, for at most 10000
            // ms as measured by the stopwatch.
            while (!wordApplication.Visible && sw.ElapsedMilliseconds < 10000)
            {
                wordApplication.Activate();
                
            }
            sw.Stop();

            // Shows Word's own File New dialog; the call blocks until the user closes it.
            Dialog dialog = wordApplication.Dialogs[Microsoft.Office.Interop.Word.WdWordDialog.wdDialogFileNew];
            int dialogResult = dialog.Show();

            // Returns false before anything is saved when the dialog is not confirmed, after
            // quitting Word.
            if (dialogResult != UserPressedOkInWordNewDialog)
            {
                QuitWord(wordApplication);
                ReleaseObject(wordApplication);
                return false;
            }

            wordApplication.Visible = true;
            // The document the user started becomes ActiveDocument and is saved under the
            // requested name; filename goes by ref because the interop signature requires it.
            wordApplication.ActiveDocument.SaveAs(ref filename, ref missingValue,
                ref missingValue, ref missingValue, ref missingValue, ref missingValue,
                ref missingValue, ref missingValue, ref missingValue, ref missingValue,
                ref missingValue, ref missingValue, ref missingValue, ref missingValue,
                ref missingValue, ref missingValue);
            // get file name of the saved document
            this.FileNameWithExtension = wordApplication.ActiveDocument.Name;
            // close document
            string path = System.IO.Path.Combine(wordApplication.ActiveDocument.Path, wordApplication.ActiveDocument.Name);
            // The path was built above while ActiveDocument still existed, because the document is
            // gone after this call.
            wordApplication.ActiveDocument.Close(ref missingValue, ref missingValue, ref missingValue);
            // quit word application
            QuitWord(wordApplication);
            ReleaseObject(wordApplication);
            // The saved file is started only after Word has quit and its COM object is released.
            Process.Start(path);
            return true;
        }
        private bool NewMicrosoftWordDocument(string filename)
        {
            object myFileName = null;
            // Same duplicate check as for Excel, shown with an information icon instead of a
            // warning.
            if (File.Exists(filename) == true)
            {
                DialogProvider.MessageBox.Ok.Show(string.Format(ResourcesDocumentManagerModule.There_Is_Already_A_File_With_The_Same_Name_Enter_Another_Name, filename), string.Empty, DialogServiceIconEnum.Information);
                return false;
            }
            // Boxed into an object because LaunchNewWord forwards it by ref to SaveAs.
            myFileName = filename;
            bool result = this.LaunchNewWord(ref myFileName);
            return result;
        }
        private void QuitWord(Microsoft.Office.Interop.Word.Application wordApplication)
        {
            object doNotSaveAny = false;
            // Quits with SaveChanges false, so any document still open in that Word instance is
            // discarded without a prompt.
            wordApplication.Application.Quit(ref doNotSaveAny, ref missingValue, ref missingValue);
        }
        private static void ReleaseObject(object obj)
        {
            try
            {
                // Releases the runtime callable wrapper of the COM object; a failure here is shown
                // to the user rather than thrown.
                Marshal.ReleaseComObject(obj);
                obj = null;
            }
            catch (Exception e)
            {
                obj = null;
                DialogProvider.MessageBox.Ok.Show(string.Format("{0} {1}", ResourcesDocumentManagerModule.Exception_Occured_While_Releasing_Object, e.ToString()), "", DialogServiceIconEnum.Error);
            }
            finally
            {
                // Collecting and then waiting for finalizers lets any remaining wrappers that hold
                // the Office process be finalized, so the process can end.
                GC.Collect();
                GC.WaitForPendingFinalizers(); 
            }
        }

        private static void ComSafeCall(Action action)
        {
            // Adapts an action to the generic retry by returning a dummy 0.
            ComSafeCall<int>(() =>
            {
                action();
                return 0;
            });
        }
        /// <summary>
        /// Makes up to three attempts, sleeping 500 ms after each of the first two failures with
        /// that one HResult. Any other exception, and the third busy failure, propagates.
        /// </summary>
        private static T ComSafeCall<T>(Func<T> action)
        {
            // Trace: attempt 1 fails with that HResult while tries is 3, so it sleeps and tries
            // becomes 2. Attempt 2 fails, sleeps and tries becomes 1. Attempt 3 fails, tries > 1
            // is false, and the exception is rethrown.
            int tries = 3;
            do
            {
                try
                {
                    return action();
                }
                catch(COMException cex)
                {
                    // unchecked is needed because 0x800AC472 exceeds int.MaxValue as a literal.
                    if (cex.HResult == unchecked((int)0x800AC472) && tries > 1)
                    {
                        Thread.Sleep(500);
                    }
                    else
                        throw;
                }

                tries--;
            } while (tries > 0);

            return default(T);
        }

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
    }
}
