/*
 * Runs a dialog that renames a folder, represented by a DocumentNode. OK is enabled only when the
 * trimmed new name is non-empty and differs from the trimmed old name. On OK the new name is
 * trimmed and a new relative path is built by swapping the trailing old name. The path is
 * validated against the node's parent and client keys, and on success the folder facade updates
 * the node and the result replaces DocumentNodeB. CloseRequest is then raised with OkClicked true.
 * On failure the validation message is shown and the dialog stays open.
 */
using System;
using System.IO;
using System.Windows.Input;
using Cyvevia.Base.Services;
using Cyvevia.Base.Services.DialogService.DialogProvider;
using static Cyvevia.Base.Services.DialogService.DialogProvider.ShowDialogDefault;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Tasks;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services;
using Cyvevia.Bureau.Data.Services.Documents;
using Cyvevia.Bureau.Data.Services.Documents.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
	public class RenameFolderDialogVM: IRenameFolderDialogVM, IOkCancelCommands, ICanRequestClose
	{
		#region Fields

		private ISetupConfigurator configurator;
        private IDocumentFolderFacade documentfolderFacade;
        private IValidateFolderOrFileNameTask validateFolderNameTask;

        #endregion

        #region Constructor

        public RenameFolderDialogVM(ISetupConfigurator configurator)
		{
			this.configurator = configurator;
			OkCommand = configurator.CreateCommand(OKCommandExecute, OKCommandCanExecute);
			CancelCommand = configurator.CreateCommand(CancelCommandExecute, CancelCommandCanExecute);

			ParentPathB = configurator.Create<string>();
			OldNameB = configurator.Create<string>();
			NewNameB = configurator.Create<string>();
			ErrorMessageB = configurator.Create<string>();
			MessageB = configurator.Create<string>();
            DocumentNodeB = configurator.Create<DocumentNode>();
            
			// The parent path is the directory part of the node path, so "Clients\A\Old" yields
			// the root combined with "Clients\A".
			DocumentNodeB.After = doc =>
			{
				// parent path cannot end with "\", otherwise path combining does not work placethe bellow!
                ParentPathB.Value = Path.Combine(SystemManager.RootFolderPathForDocumentManager,
                    Path.GetDirectoryName(DocumentNodeB.Value.Path));
			};
            DocumentB = configurator.Create<Document>();
            

            documentfolderFacade = configurator.Resolve<IDocumentFolderFacade>();
			validateFolderNameTask = configurator.Resolve<IValidateFolderOrFileNameTask>();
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

		/// <summary>
		/// Uses the folder limit from the validation task, not the file limit.
		/// </summary>
		public int MaxNameLength { get { return validateFolderNameTask.FolderNameMaximalLength; } }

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
            // Both names are trimmed before comparing, so old "Docs" and new " Docs " disable OK.
            // Both values must be non-null, since Trim is called on them.
            if (NewNameB.Value.Trim().Length == 0 || OldNameB.Value.Trim() == NewNameB.Value.Trim()) return false;
            return true;
        }

		private bool CancelCommandCanExecute()
		{
			return true;
		}

		private void OKCommandExecute()
		{

            // The wait cursor is ended in the finally block even if ChangeFolderName throws. The
            // exception still propagates and the dialog stays open.
            var waitCursor = WaitCursor.Instance.StartTracking(null, null);

            bool nameChanged;
            try
            {
                nameChanged = ChangeFolderName();
            }
            finally
            {
                WaitCursor.Instance.Finished(waitCursor);
            }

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

		private bool ChangeFolderName()
		{
		    // The trimmed name is written back to the binding, so the dialog shows exactly the
		    // name that will be saved.
		    NewNameB.Value = NewNameB.Value.Trim();
			var oldFileName = OldNameB.Value;
			var newFileName = NewNameB.Value;
			var selectedDocumentNode = DocumentNodeB.Value;
            var oldRelativePath = DocumentNodeB.Value.Path;
            // This cuts the old name's length off the end of the node path, so it relies on the
            // path ending with OldNameB. For example, "Clients\A\Old" (13 chars) with old "Old"
            // and new "New" keeps 10 chars, giving "Clients\A\New".
            var newRelativePath = oldRelativePath.Substring(0, oldRelativePath.Length - oldFileName.Length) + newFileName;
            // A fresh result object is resolved for each attempt and passed by ref. Its
            // ErrorMessage is read only when validation fails.
            var validateResult = configurator.Resolve<IValidateFolderOrFileNameResult>() ;

            var result = validateFolderNameTask.ValidateFolderName(newRelativePath, newFileName, selectedDocumentNode.ParentNodeFk, selectedDocumentNode.ClientFk, ref validateResult);

            if (result == false)
            {
                ErrorMessageB.Value = validateResult.ErrorMessage;
                return false;
            }

            // Assigning the returned node fires DocumentNodeB.After, which recomputes ParentPathB
            // from the node's updated path.
            DocumentNodeB.Value = documentfolderFacade.UpdateDocumentNodeName(newFileName, selectedDocumentNode, newRelativePath,true);
			return true;

		}


		#endregion Support methods

	}
}
