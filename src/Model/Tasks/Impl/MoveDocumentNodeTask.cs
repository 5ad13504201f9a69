/*
 * Moves a folder in the document tree when one tree item is dropped onto another. Do first refuses
 * the drop if the target already holds a child with the same name. MoveFolder then moves the
 * directory on disk through MoveDirectory. Only after that succeeds does it re-parent the
 * DocumentNode record through the folder facade, so a failed disk move leaves the database
 * unchanged. Every failure is shown to the user in a warning message box and reaches the caller as
 * false, not as an exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using log4net;
using Cyvevia.Base.Services;
using Cyvevia.Base.Services.DialogService;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Tasks.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.Documents;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl;
using DialogProvider = Cyvevia.Base.Services.DialogService.DialogProvider;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks.Impl
{
    public class MoveDocumentNodeTask : IMoveDocumentNodeTask
    {
        /// <summary>
        /// Shared by all instances. MoveDirectory writes the three paths and the exception message
        /// to it at debug level before it shows any error dialog.
        /// </summary>
        public static ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly ISetupConfigurator configurator;
        private IDocumentFolderFacade docFolderFacade;

        public MoveDocumentNodeTask(ISetupConfigurator configurator)
        {
            this.configurator = configurator;

            // Resolved once here, so IDocumentFolderFacade must be registered with the
            // configurator when the task is built.
            docFolderFacade = this.configurator.Resolve<IDocumentFolderFacade>();
        }

        /// <summary>
        /// Returns true only when the duplicate-name check passes and MoveFolder reports success. A
        /// null drag item or destination returns false without any dialog.
        /// </summary>
        public bool Do(FolderTreeViewItemVM treeViewDragItem, FolderTreeViewItemVM treeViewItemsDestination)
        {
            if (treeViewDragItem != null && treeViewItemsDestination != null)
            {
                // When the destination's child list is not loaded (null wrapper or null value),
                // the duplicate check is skipped and the move goes ahead.
                if (treeViewItemsDestination.ChildItemsB != null && treeViewItemsDestination.ChildItemsB.Value != null)
                {
                    // Names are compared with string equality, so the check is case-sensitive.
                    // Dropping "Invoices" on a node that already holds "Invoices" is refused, but
                    // "invoices" passes this check.
                    if (treeViewItemsDestination.ChildItemsB.Value.Where(x => x.NameB.Value == treeViewDragItem.NameB.Value).Any())
                    {
                        string targetfolderContainsSameFolderMsg = string.Format(ResourcesDocumentManagerModule.Target_Directory_Already_Contains_Same_FolderName, treeViewDragItem.NameB.Value);
                        DialogProvider.MessageBox.Ok.Show(targetfolderContainsSameFolderMsg
                                                      , ResourcesDocumentManagerModule.Move_Folder
                                                      , DialogServiceIconEnum.Warning);
                        return false;
                    }
                }

                // These full paths are physical disk locations. The DocumentNode values carry the
                // root-relative paths used for the database update.
                string sourceFullPath = treeViewDragItem.FullPathB.Value;
                string destinationFullPath = treeViewItemsDestination.FullPathB.Value;

                bool success = MoveFolder(treeViewDragItem.SelectedDocumentNodeB.Value,treeViewItemsDestination.SelectedDocumentNodeB.Value, sourceFullPath, destinationFullPath);

                if (success)
                {
                    return true;
                }
            }
            return false;
        }

       

        /// <summary>
        /// Both DocumentNode arguments must be non-null. sourceDocumentNode.NodeName is read first,
        /// and both nodes feed the database update.
        /// </summary>
        public bool MoveFolder(DocumentNode sourceDocumentNode,DocumentNode destinationDocumentNode,  string sourceFullPath, string destinationFullPath)
        {
            bool isFolderMoved = MoveDirectory(sourceFullPath, destinationFullPath, sourceDocumentNode.NodeName);

            if (isFolderMoved)
            {

                // Builds the node's new stored path. For example, destination Path "Client1\2023"
                // and NodeName "Invoices" give "Client1\2023\Invoices", which mirrors the physical
                // target that MoveDirectory builds from the same folder name.
                string destinationPathFromRootFolderPath = Path.Combine(destinationDocumentNode.Path, sourceDocumentNode.NodeName);
                docFolderFacade.UpdateDocumentNodeParentNode(sourceDocumentNode.Id, destinationDocumentNode.Id, destinationPathFromRootFolderPath);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves sourcePath into destinationPath under sourceFoldername. For any failure it shows a
        /// dialog and returns false, so no exception leaves this method.
        /// </summary>
        private bool MoveDirectory(string sourcePath, string destinationPath, string sourceFoldername)
        {
            try
            {
                // A missing source or destination directory is created first, so Directory.Move
                // always gets an existing source and an existing target parent.
                if (!Directory.Exists(sourcePath))
                {
                    Directory.CreateDirectory(sourcePath);
                }

                if (!Directory.Exists(destinationPath))
                {
                    Directory.CreateDirectory(destinationPath);
                }

                // Whenever this validation returns false, the move is abandoned and no dialog is
                // shown.
                bool doesFolderPathExceed200Chars = ValidateFolderOrFileNameTask.ValidateFolderLengthToMove(sourcePath, destinationPath);
                if (!doesFolderPathExceed200Chars)
                {
                    return false;
                }

                // The target is destinationPath plus the folder name, e.g. "D:\Docs\B" and "X"
                // give "D:\Docs\B\X". Directory.Move throws an IOException if that folder already
                // exists.
                Directory.Move(sourcePath, Path.Combine(destinationPath, sourceFoldername));
                return true;
            }
            catch (ArgumentNullException ane)
            {
                // This ArgumentNullException handler must stay ahead of the ArgumentException one,
                // because it derives from it. C# rejects a catch clause that an earlier one
                // already covers.
                Log.Debug("DestinationPath: " + destinationPath);
                Log.Debug("SourcePath: " + sourcePath);
                Log.Debug("SourceFoldername: " + sourceFoldername);
                Log.Debug(ane.Message);
                string errMsg = ResourcesDocumentManagerModule.Path_Is_Null_Reference;
                DialogProvider.MessageBox.Ok.Show(errMsg
                                                  , ResourcesDocumentManagerModule.Move_Folder
                                                  , DialogServiceIconEnum.Warning);
                return false;

            }
            catch (SecurityException se)
            {
                Log.Debug("DestinationPath: " + destinationPath);
                Log.Debug("SourcePath: " + sourcePath);
                Log.Debug("SourceFoldername: " + sourceFoldername);
                Log.Debug(se.Message);
                string errMsg = ResourcesDocumentManagerModule.You_Do_Not_Have_Permission_To_Perform_This;
                DialogProvider.MessageBox.Ok.Show(errMsg
                                                  , ResourcesDocumentManagerModule.Move_Folder
                                                  , DialogServiceIconEnum.Warning);
                return false;

            }
            catch (ArgumentException ae)
            {
                Log.Debug("DestinationPath: " + destinationPath);
                Log.Debug("SourcePath: " + sourcePath);
                Log.Debug("SourceFoldername: " + sourceFoldername);
                Log.Debug(ae.Message);
                string errMsg = ResourcesDocumentManagerModule.Error_Msg_Path_IsEmpty_Or_Contains_Whitespaces_Or_Invalid_Chars;
                DialogProvider.MessageBox.Ok.Show(errMsg
                                                  , ResourcesDocumentManagerModule.Move_Folder
                                                  , DialogServiceIconEnum.Warning);
                return false;
            }
            catch (IOException ioe)
            {
                // Every IOException, whatever its cause, is shown with this same resource message.
                // Only the log keeps the actual exception text.
                Log.Debug("DestinationPath: " + destinationPath);
                Log.Debug("SourcePath: " + sourcePath);
                Log.Debug("SourceFoldername: " + sourceFoldername);
                Log.Debug(ioe.Message);
                string errMsg = ResourcesDocumentManagerModule.Trying_To_Move_Directory_Another_Volume;
                DialogProvider.MessageBox.Ok.Show(errMsg
                                                  , ResourcesDocumentManagerModule.Move_Folder
                                                  , DialogServiceIconEnum.Warning);
                return false;
            }
            catch (Exception ex)
            {
                // Last-resort handler: the raw exception message is shown to the user unchanged.
                Log.Debug("DestinationPath: " + destinationPath);
                Log.Debug("SourcePath: " + sourcePath);
                Log.Debug("SourceFoldername: " + sourceFoldername);
                Log.Debug(ex.Message);

                string errMsg = ex.Message;
                DialogProvider.MessageBox.Ok.Show(errMsg
                                                  , ResourcesDocumentManagerModule.Move_Folder
                                                  , DialogServiceIconEnum.Warning);
                return false;
            }
        }
    }
}
