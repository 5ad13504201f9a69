/*
 * Runs a dialog that renames a single document. The caller sets DocumentB, which fills
 * ParentPathB, and the old and new names. OK checks the new name: on the disk path it tests
 * whether the file is in use, whether it exists, whether the database already has that name,
 * whether the name is valid and whether it has an extension. Only the database test runs when
 * ChangeOnlyInDb is set. On success the document facade updates the name using both full paths,
 * the returned document replaces DocumentB, and CloseRequest is raised with OkClicked true. On
 * failure the dialog stays open and ErrorMessageB holds the reason.
 */
using System;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Cyvevia.Base.Services;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using static Cyvevia.Base.Services.DialogService.DialogProvider.ShowDialogDefault;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Tasks;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services;
using Cyvevia.Bureau.Data.Services.Documents.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Bureau.Data.Services.Documents;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
	public class RenameDocumentDialogVM: IRenameDocumentDialogVM, IOkCancelCommands, ICanRequestClose
	{
		#region Fields

		private ISetupConfigurator configurator;
        private IDocumentFacade documentFacade;
        private IValidateFolderOrFileNameTask validateFileName;

        #endregion

        #region Constructor

        public RenameDocumentDialogVM(ISetupConfigurator configurator)
		{
			this.configurator = configurator;
			OkCommand = configurator.CreateCommand(OKCommandExecute, OKCommandCanExecute);
			CancelCommand = configurator.CreateCommand(CancelCommandExecute, CancelCommandCanExecute);

			ParentPathB = configurator.Create<string>();
			OldNameB = configurator.Create<string>();
			NewNameB = configurator.Create<string>();
			ErrorMessageB = configurator.Create<string>();
			MessageB = configurator.Create<string>();
			DocumentB = configurator.Create<Document>();
			// Each assignment to DocumentB recomputes ParentPathB as the root folder combined with
			// the document node's path, including the assignment made after a successful rename.
			// It dereferences DocumentB.Value.DocumentNode, so the assigned document must carry
			// its node.
			DocumentB.After = doc =>
			{
				ParentPathB.Value = Path.Combine(SystemManager.RootFolderPathForDocumentManager, DocumentB.Value.DocumentNode.Path) ;
			};

            documentFacade = configurator.Resolve<IDocumentFacade>();
			validateFileName = configurator.Resolve<IValidateFolderOrFileNameTask>();
        }
		#endregion
		#region Commands

		public ICommand OkCommand { get; set; }
		public ICommand CancelCommand { get; set; }
		#endregion Commands

		#region Events


		#region SecialOperations

		private void CloseWindow()
		{
			if (CloseRequest != null)
			{
				CloseRequest(this, new EventArgs());
			}
		}
		#endregion SpecialOperations 
		#region Event

		public event EventHandler CloseRequest;

		#endregion Event

		#region Dialog Setup 

		public Func<bool> CanBeClosed { get; set; }
		public Action PerformOnClose { get; set; }
		public object ReturnedOnClose { get; set; }
		public bool OkClicked { get; set; }

		#endregion
		#endregion Events

		#region Properties

		#region OtherProperties
		// Flag determines wheter file on disk is also renamed or not. If false, only name in DB is changed!
		public bool ChangeOnlyInDb { get; set; }
		public int AdminId { get; set; }

		/// <summary>
		/// Reads the file-name limit from the same validation task that checks the name when OK
		/// runs.
		/// </summary>
		public int MaxNameLength { get { return validateFileName.FileNameMaximalLength; } }

        #endregion
        #region Bindings

        public IBoundProperty<string> ParentPathB { get; private set; }
		public IBoundProperty<string> OldNameB { get; set; }
		public IBoundProperty<string> NewNameB { get; set; }
		public IBoundProperty<string> ErrorMessageB { get; set; }
		public IBoundProperty<string> MessageB { get; set; }

        public IBoundProperty<DocumentNode> DocumentNodeB { get; set; }
		public IBoundProperty<Document> DocumentB { get; set; }
		#endregion Bindings

		#endregion properties

		#region Command CanExecute and Execution

		private bool OKCommandCanExecute()
		{
			return true;
		}

		private bool CancelCommandCanExecute()
		{
			return true;
		}

		private void OKCommandExecute()
		{

            // The wait cursor is finished in the finally block, so an exception from
            // ChangeDocumentName still ends it. The exception then propagates and the dialog does
            // not close.
            var waitCursor = WaitCursor.Instance.StartTracking(null, null);

            bool nameChanged;
            try
            {
                nameChanged = ChangeDocumentName();
            }
            finally
            {
                WaitCursor.Instance.Finished(waitCursor);
            }


			// A false result leaves the dialog open, with ErrorMessageB already set by the checks.
			if (nameChanged)
			{
                OkClicked = true;
                CloseWindow();
			}
		}

		private void CancelCommandExecute()
		{
            OkClicked = false;
			CloseWindow();
		}

		#endregion

		#region Support methods

		/// <summary>
		/// With node path "Clients\A", old name "x.pdf" and new name "y.pdf", the relative paths
		/// are "Clients\A\x.pdf" and "Clients\A\y.pdf", and the full paths prefix each with the
		/// document manager root folder.
		/// </summary>
		private bool ChangeDocumentName()
		{
			var oldFileName = OldNameB.Value;
			var newFileName = NewNameB.Value;
			var selectedDocument = DocumentB.Value;
			

			var oldRelativePath = Path.Combine(selectedDocument.DocumentNode.Path, oldFileName);
			var newRelativePath = Path.Combine(selectedDocument.DocumentNode.Path, newFileName);
			var newFullPath = Path.Combine(SystemManager.RootFolderPathForDocumentManager, newRelativePath);
			var oldFullPath = Path.Combine(SystemManager.RootFolderPathForDocumentManager, oldRelativePath);

			var result = CanRenameDocument(oldFullPath, newFullPath, selectedDocument, newFileName);

			if (result)
			{
                // Assigning the facade's returned document fires DocumentB.After, so ParentPathB
                // is refreshed from the updated node.
                DocumentB.Value = documentFacade.UpdateDocumentName(selectedDocument.Id, AdminId, newFileName, oldFullPath, newFullPath);
                return true;
            }
            return false;
		}

		
		/// <summary>
		/// Checks run in a fixed order and stop at the first failure, each setting ErrorMessageB.
		/// Only the database duplicate check applies when ChangeOnlyInDb is true.
		/// </summary>
		private bool CanRenameDocument(string oldFullPath, string newFullPath, Document selectedDocument,
			string newFileName)
		{
			try
			{
				if (ChangeOnlyInDb)
				{
					if (!CanRenameInDatabase(selectedDocument, newFileName))
					{
						//error message set up in CanRenameInDatabase(); 
						return false; 
					};
				}
				else
				{
					// The in-use test runs before the existence test, so it is applied to the old
					// full path even if no file is there.
					if (documentFacade.IsFileInUseBadMethodWithReadWriteAccess(oldFullPath))
					{
						ErrorMessageB.Value = ResourcesDocumentManagerModule.File_Is_Already_In_Use_By_Another_Program_Close_Program_First;
						return false;
					}

					if (File.Exists(oldFullPath))
					{
						if (!CanRenameInDatabase(selectedDocument, newFileName))
						{
							//error message set up in CanRenameInDatabase(); 
							return false;
						}
					}
					else
					{
						ErrorMessageB.Value = ResourcesDocumentManagerModule.No_File_On_Disk_With_This_Name;
						return false;
					}
					  
					// The new name is validated against the folder on disk that holds the
					// document, which is the root combined with the node path.
					var msg = string.Empty;
					if (
						!validateFileName.ValidateFileName(NewNameB.Value,
							Path.Combine(SystemManager.RootFolderPathForDocumentManager, selectedDocument.DocumentNode.Path),
							out msg))
					{
						ErrorMessageB.Value = msg;
						return false;
					}

					// With this check, "report" is rejected while "report.txt" passes.
					if (!FileExtensionExists(newFileName))
					{
						ErrorMessageB.Value = ResourcesDocumentManagerModule.File_Name_Has_No_Extension;
						return false;
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure in the checks is rethrown as a new Exception with the same message,
				// and the original is kept as the inner exception.
				throw new Exception(ex.Message, ex);
			}
			return true;
		}

		bool FileExtensionExists(string fileName)
		{
			var extension = Path.GetExtension(fileName);
			if (string.IsNullOrEmpty(extension))
			{
				return false;
			}
			return true;
		}


		private bool CanRenameInDatabase(Document selectedDocument, string newFileName)
		{
			using (var ctx = configurator.Resolve<IBureauDbContext>())
			{
				// Compares exact, case-sensitive FileName strings across all documents of the
				// node, including the selected document. A new name equal to the document's
				// current FileName is therefore reported as a duplicate.
				var other = selectedDocument.DocumentNode.Documents.ToList().Any(document => document.FileName == newFileName);
				if (other)
				{
					ErrorMessageB.Value = ResourcesDocumentManagerModule.File_Already_Exists_In_Database_With_Same_Name;
					return false;
				}
			}
			return true;
		}
		#endregion Support methods

	}
}
