/*
 * Drives a dialog for creating a new document from a Word or Excel template. The constructor scans
 * the template folder, builds the template tree and wires change handlers, so the search box, the
 * list/tree toggle and the file-type flags each rebuild or refresh that tree. Choosing a client
 * rebuilds that client's destination folder tree and contact list. OK validates the file name,
 * template and folder, sets IsOk and raises CloseRequest, while Cancel closes without setting
 * IsOk. The caller then reads FileName, TemplatePath, DocumentNode and the other public values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data.Entity;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

using Cyvevia.Base.Services.DialogService.DialogProvider;
using static Cyvevia.Base.Services.DialogService.DialogProvider.ShowDialogDefault;

using Cyvevia.Bureau.Base.Modules.DocumentModule.Model;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Services;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Services.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Tasks;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services;
using Cyvevia.Bureau.Data.Services.Documents;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Impl;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;
using Cyvevia.Bureau.Base;
using Cyvevia.Bureau.Data.Constants;

using Point = System.Windows.Point;
using CyveviaResources = Cyvevia.Bureau.Modules.DocumentManagerModule.Properties.ResourcesDocumentManagerModule;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
	/// <summary>
	/// Implements the OK/Cancel and close-request contracts so that a dialog host can show it and
	/// close it on CloseRequest.
	/// </summary>
	public class NewDocumentFromTemplateVM : INewDocumentFromTemplateVM, IOkCancelCommands, ICanRequestClose
	{
		private readonly ISetupConfigurator configurator;
		private readonly IAppServices appServices;
		private readonly IFileSystem fileSystem;
		private string wordExtension;
		private string excelExtension;
		private string templateFolderPath;
		private string[] wordTemplates;
		private string[] excelTemplates;

		public NewDocumentFromTemplateVM(ISetupConfigurator setupConfigurator)
		{
			configurator = setupConfigurator;
			fileSystem = configurator.Resolve<IFileSystem>();
			appServices = configurator.Resolve<IAppServices>();
			LoggedInUserOfficeId = appServices.ActiveAdministratorOfficeId.Value;

			ClientB = configurator.Create<Person>();
			// The callback receives the previous client and does work only when the value really
			// changed. It replaces the folder tree and the contact list; a null client leaves an
			// empty list. Both target properties are created later in this constructor, so the
			// client must not be set before construction finishes.
			ClientB.After = (oldValue) =>
			            	{
			            		if (ClientB.Value != oldValue)
			            		{
			            			RefreshFolderTreeView();
			            			// Names are deduplicated and then sorted, so two officials
			            			// with the same display name appear once.
			            			ContactPersonListB.Value = ClientB.Value == null
			            				? new string[] { }
			            				: ClientB.Value.Officials.Select(x => x.Official.PersonFullNameWithCompanyFallback).Distinct().OrderBy(
			            					x => x).ToArray();
			            		}
			            	};

			ContactPersonTextBoxContentB = configurator.Create<string>();

			UserB = configurator.Create<Person>(configurator.Resolve<IClientDataFacade>().GetPersonById(appServices.LoggedInUserId));

			// The offices are sorted by name, and their BureauInformation is loaded in the same
			// query.
			Offices = configurator.Resolve<IBureauDbContext>().Offices.OrderBy(x => x.Name).Include(x => x.BureauInformation).ToList();
			// Single requires exactly one office whose Id is the active office id, otherwise it
			// throws. The logged-in user's office therefore preselects the company.
			CompanyB = configurator.Create(Offices.Single(x => x.Id == LoggedInUserOfficeId));
			FileNameB = configurator.Create<string>();

			ContactPersonListB = configurator.Create(new string[] { });

			wordExtension = MSOfficeHelper.GetOfficeExtension(OfficeDocumentTypeEnum.Word);
			excelExtension = MSOfficeHelper.GetOfficeExtension(OfficeDocumentTypeEnum.Excel);
			IncludeWord = configurator.Create(false);
			IncludeExcel = configurator.Create(false);
			IncludeAll = configurator.Create(false);
			ExtendedReplaceB = configurator.Create(false);
			OfficeDocumentTemplateTreeVMB = configurator.Create(configurator.Resolve<IOfficeDocumentTemplateTreeVM>());
			// This must run before any ApplyFileSet call, because it fills the template arrays and
			// the folder path that the tree is built from.
			GetDocumentTemplates();

			// Selecting a template file prefills the file name box with that template's name.
			// Selecting a folder node leaves the box unchanged.
			this.OfficeDocumentTemplateTreeVMB.Value.CurrentDocumentNodeB.After = o =>
			{
				if (!this.OfficeDocumentTemplateTreeVMB.Value.CurrentDocumentNodeB.Value.IsFolder)
				{
					this.FileNameB.Value = this.OfficeDocumentTemplateTreeVMB.Value.CurrentDocumentNodeB.Value.FileName;
				}
			};

			// Only a change to true rebuilds the tree, and a flag set to false does nothing.
			// Whichever of the three flags was last set to true decides which templates are
			// listed.
			this.IncludeWord.After = o =>
			{
				if (this.IncludeWord.Value)
				{
					ApplyFileSet(FileSet.Word);
				}
			};
			this.IncludeExcel.After = o =>
			{
				if (this.IncludeExcel.Value)
				{
					ApplyFileSet(FileSet.Excel);
				}
			};
			this.IncludeAll.After = o =>
			{
				if (this.IncludeAll.Value) 
				{
					ApplyFileSet(FileSet.All);
				}
			};
			this.SearchString = configurator.Create<string>();
			this.SearchString.Value = string.Empty;
			// A non-empty search while in tree mode switches to list mode and returns, and the
			// ListViewFlag handler then performs the single refresh. ListViewFlag and the
			// clear-button flag are created below, which works because this handler first fires
			// only after construction.
			this.SearchString.PropertyChanged += (sender,e) =>
			{
				this.ClearSearchStringButtonVisible.Value = this.SearchString.Value != string.Empty;

				if(!this.ListViewFlag.Value && this.SearchString.Value != string.Empty)
				{
					this.ListViewFlag.Value = true;
					return;
				}
				this.RefreshOfficeDocumentTemplateTreeView();
				
			};
			this.ListViewFlag = configurator.Create(false);
			// Leaving list mode with search text present clears the text, and the search handler
			// does the refresh. For example, with the flag false and the text "abc", the text
			// becomes empty, the search handler's condition fails and it refreshes once.
			this.ListViewFlag.PropertyChanged += (sender,e) =>
			{
				if (!this.ListViewFlag.Value && this.SearchString.Value != string.Empty)
				{
					this.SearchString.Value = string.Empty;
					return;
				}
				this.RefreshOfficeDocumentTemplateTreeView();
			};
			this.ClearSearchStringCommand = configurator.CreateCommand(() => this.SearchString.Value = string.Empty);
			this.ClearSearchStringButtonVisible = configurator.Create<bool>(false);

			DirTreeViewVMB = configurator.Create<IDocumentFolderTreeViewVM>();

			CustomText1B = configurator.Create<string>();
			CustomText2B = configurator.Create<string>();
			CustomText3B = configurator.Create<string>();
			ErrorMessageB = configurator.Create<string>();

			OkCommand = configurator.CreateCommand(OKCommandExecute);
			CancelCommand = configurator.CreateCommand(CancelCommandExecute);
			// Turning this flag from false to true fires its After callback, so the dialog opens
			// with the Word templates loaded.
			IncludeWord.Value = true;
			ExtendedReplaceB.Value = false;
		}

		public Person Client
		{
			get { return ClientB.Value; }
			set { ClientB.Value = value; }
		}

		public Person User
		{
			get { return UserB.Value; }
			set { UserB.Value = value; }
		}

		public Office Company
		{
			get
			{
				return CompanyB.Value;
			}
			set
			{
				CompanyB.Value = value;
			}
		}

	    public IList<string> CustomText
	    {
	        // A new three-element array is built on each read, and its entries may be null.
	        get { return new string[] {CustomText1B.Value, CustomText2B.Value, CustomText3B.Value};}
	    }

	    public bool ExtendedReplace
		{
			get { return this.ExtendedReplaceB.Value; }
			set { this.ExtendedReplaceB.Value = value; }
		}

		public string ContactPersonFieldContent
		{
			get { return ContactPersonTextBoxContentB.Value; }
			set {}
		}

		public IBoundProperty<string[]> ContactPersonListB { get; set; }

		/// <summary>
		/// Appends the selected template's extension when there is one. For example, "Letter" with
		/// ".docx" gives "Letter.docx". An empty or whitespace-only name yields null.
		/// </summary>
		public string FileName
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(FileNameB.Value))
				{
					if (OfficeDocumentTemplateTreeVMB.Value.SelectedTemplateExtension == null)
					{
						return FileNameB.Value;
					}
					return FileNameB.Value + OfficeDocumentTemplateTreeVMB.Value.SelectedTemplateExtension;
				}
				return null;
			}
		}

		/// <summary>
		/// Null when no folder is selected; otherwise it returns that folder's selected node, which
		/// can itself be null.
		/// </summary>
		public DocumentNode DocumentNode
		{
			get
			{
				if (DirTreeViewVMB.Value.SelectedFolderTreeViewItemB.Value == null)
				{
					return null;
				}
				return DirTreeViewVMB.Value.SelectedFolderTreeViewItemB.Value.SelectedDocumentNodeB.Value;
			}
		}

		public IBoundProperty<IOfficeDocumentTemplateTreeVM> OfficeDocumentTemplateTreeVMB { get; set; }

		private void RefreshOfficeDocumentTemplateTreeView()
		{
			// The search text is passed only in list mode; tree mode passes null instead.
			OfficeDocumentTemplateTreeVMB.Value.Refresh(this.ListViewFlag.Value ? SearchString.Value : null);
		}

		private enum FileSet
		{
			Word,
			Excel,
			All
		}

		/// <summary>
		/// The paths are sorted before the tree is rebuilt. The refresh afterwards applies the
		/// current search and view mode to the new tree.
		/// </summary>
		private void ApplyFileSet(FileSet set)
		{
			switch (set)
			{
				case FileSet.Word:
					this.OfficeDocumentTemplateTreeVMB.Value.InitializeTree(wordTemplates.OrderBy(x => x), templateFolderPath);
					break;
				case FileSet.Excel:
					this.OfficeDocumentTemplateTreeVMB.Value.InitializeTree(excelTemplates.OrderBy(x => x), templateFolderPath);
					break;
				default:
					// The default branch covers All by merging both sets, so Word and Excel files
					// are interleaved in path order.
					this.OfficeDocumentTemplateTreeVMB.Value.InitializeTree(wordTemplates.Concat(excelTemplates).OrderBy(x => x), templateFolderPath);
					break;
			}
			this.RefreshOfficeDocumentTemplateTreeView();
		}

		public string TemplatePath
		{
			get
			{
				return OfficeDocumentTemplateTreeVMB.Value.SelectedTemplatePath;
			}
		}

		public bool IsOk { get; private set; }

		public int LoggedInUserOfficeId { get; set; }

		public IBoundProperty<string> SearchString { get; set; }

		public IBoundProperty<bool> ListViewFlag { get; set; }

		public ICommand ClearSearchStringCommand { get; set; }

		public IBoundProperty<bool> ClearSearchStringButtonVisible { get; set; }

		/// <summary>
		/// Uses the configured folder when the setting is non-empty. Otherwise it falls back to
		/// StandardLetters under the document root if that exists, and to DocumentTemplates if not.
		/// The folder is created when missing, then searched recursively by extension.
		/// </summary>
		private void GetDocumentTemplates()
		{
			templateFolderPath = appServices.GetSetting<string>(null, SettingKeys.DocumentTemplateFolderPath);
			if (string.IsNullOrEmpty(templateFolderPath))
			{
				templateFolderPath = SystemManager.RootFolderPathForDocumentManager + Path.DirectorySeparatorChar + "StandardLetters";
				if (!Directory.Exists(templateFolderPath))
				{
					templateFolderPath = SystemManager.RootFolderPathForDocumentManager + Path.DirectorySeparatorChar + "DocumentTemplates";
				}
			}
			fileSystem.CreateDirectoryIfNotExists(templateFolderPath);
			wordTemplates = fileSystem.GetFilePaths(templateFolderPath, "*" + wordExtension, SearchOption.AllDirectories).ToArray();
			excelTemplates = fileSystem.GetFilePaths(templateFolderPath, "*" + excelExtension, SearchOption.AllDirectories).ToArray();
		}

		public IBoundProperty<Person> ClientB { get; set; }

		public IBoundProperty<Person> UserB { get; set; }

		public IBoundProperty<Office> CompanyB { get; set; }

		public IList<Office> Offices { get; private set; }

		public IBoundProperty<bool> IncludeWord { get; set; }

		public IBoundProperty<bool> IncludeExcel { get; set; }

		public IBoundProperty<bool> IncludeAll { get; set; }

		public IBoundProperty<bool> ExtendedReplaceB { get; set; }

		public IBoundProperty<string> FileNameB { get; set; }

		public IBoundProperty<string> ContactPersonTextBoxContentB { get; set; }

		public IBoundProperty<string> CustomText1B { get; set; }
		public IBoundProperty<string> CustomText2B { get; set; }
		public IBoundProperty<string> CustomText3B { get; set; }

		public IBoundProperty<string> ErrorMessageB { get; set; }

		public ObservableCollection<IDocumentInfo> DocumentTemplates { get; private set; }

		public IBoundProperty<IDocumentFolderTreeViewVM> DirTreeViewVMB { get; set; }

		/// <summary>
		/// Each client change swaps in a newly resolved folder tree instead of updating the old
		/// one. The buttons, border, template management, preview and selected name are hidden, and
		/// the tree is keyed by the client's id string, or null with no client.
		/// </summary>
		private void RefreshFolderTreeView()
		{
			var newDirTreeViewVM = configurator.Resolve<IDocumentFolderTreeViewVM>();
			newDirTreeViewVM.IsButtonsVisibleB.Value = false;
			newDirTreeViewVM.IsBorderVisibleB.Value = false;
			newDirTreeViewVM.ShowManageFolderTemplateB.Value = Visibility.Collapsed;
			newDirTreeViewVM.ShowPreviewB.Value = false;
			newDirTreeViewVM.ShowSelectedNameB.Value = false;
			var folderFacade = configurator.Resolve<IDocumentFolderFacade>();
			folderFacade.GetClientRootNode(ClientB.Value != null ? ClientB.Value.Id.ToString() : null);
			newDirTreeViewVM.UniqueClientIdentifierB.Value = ClientB.Value != null ? ClientB.Value.Id.ToString() : null;
			newDirTreeViewVM.Refresh(null);
			DirTreeViewVMB.Value = newDirTreeViewVM;
			
		}

		/// <summary>
		/// Returns null when the input is valid, otherwise the first error message. The file name
		/// is checked first, then the template, then the folder; the existence check runs last.
		/// </summary>
		private string Validate()
		{
			// DirTreeViewVMB.Value stays null until a client has been chosen; the null-conditional
			// keeps folderPath null in that case, instead of throwing.
			var folderPath = DirTreeViewVMB.Value?.SelectedFolderTreeViewItemB.Value != null ? DirTreeViewVMB.Value.SelectedFolderTreeViewItemB.Value.FullPathB.Value : null;
			
			string errorMessage;
			// The name check runs before the template and folder checks, so an invalid name is
			// reported even when nothing else is selected. The name validator receives a
			// folderPath that may be null.
			if (!configurator.Resolve<IValidateFolderOrFileNameTask>().ValidateFileName(FileName, folderPath,out errorMessage))
			{
				return errorMessage;
			}

			if (string.IsNullOrEmpty(TemplatePath))
			{
				return CyveviaResources.Please_Select_A_Document_Template;
			}

			if (folderPath == null)
			{
				return CyveviaResources.Select_Folder;
			}

			// Reaching this point means the name passed validation and a folder exists.
			// GetFullPath normalizes the combined path before the existence test, so an existing
			// file blocks OK instead of being overwritten.
			string path = Path.GetFullPath(folderPath + Path.DirectorySeparatorChar + FileName);
			if (fileSystem.FileExists(path))
			{
				return string.Format(CyveviaResources.File_Found_Allready, FileName);
			}
			return null;
		}

		public ICommand OkCommand { get; set; }
		public ICommand CancelCommand { get; set; }

		public Func<bool> CanBeClosed { get; set; }
		public Action PerformOnClose { get; set; }
		public object ReturnedOnClose { get; set; }

		public event EventHandler CloseRequest;

		/// <summary>
		/// A null or empty result means valid. IsOk is set before CloseRequest is raised so that
		/// the listener can read it. On failure the message is shown and the dialog stays open.
		/// </summary>
		private void OKCommandExecute()
		{
			string result = Validate();
			if (string.IsNullOrEmpty(result))
			{
				IsOk = true;
				CloseWindow();
				return;
			}
			ErrorMessageB.Value = result;
		}

		private void CancelCommandExecute()
		{
			CloseWindow();
		}

		private void CloseWindow()
		{
			// Copying the delegate to a local means a listener that unsubscribes between the check
			// and the call cannot cause a null invocation. With no listeners nothing happens.
			var handler = CloseRequest;
			if (handler != null)
			{
				handler(this, new EventArgs());
			}
		}
	}
}
