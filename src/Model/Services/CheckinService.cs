/*
 * Matches documents a user has checked out to files on the local disk, lets the user supply
 * replacements for unmatched ones and checks the eligible ones back in through the checkout
 * facade. Init must run first: it sets the client and administrator ids, passes the data facade on
 * and loads the candidate files that the lazily built CheckedOutFiles list uses. Each document is
 * bound to at most one local path in FileReservations, and no path is bound twice. The flags set
 * on each document decide which ones PerformCheckin sends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyvevia.Bureau.Base.Helper;
using Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Services;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure;
using Cyvevia.Bureau.Data.Services.Documents;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;
using Cyvevia.Base.Services.DialogService;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Facades;
using DialogService = Cyvevia.Base.Services.DialogService;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Services
{
	internal class CheckinService : ICheckinService
	{
		private readonly ISetupConfigurator setupConfigurator;
		private readonly ICheckoutFacade checkoutFacade;
		/// <summary>
		/// Document id to the local path chosen for it, filled by automatic matching or by
		/// SetReplacementFile.
		/// </summary>
		private Dictionary<int, string> fileReservations;
		private INjFileService njFileService;
		private IDocumentFacade documentFacade;
		private List<ICheckedOutDocumentVM> checkedOutFiles;
		private int clientId;
		private int administratorId;
		public IDocumentDataFacade DocumentDataFacade { get; set; }

		private Dictionary<int, string> FileReservations
		{
			get
			{
				if (fileReservations == null)
				{
					fileReservations = new Dictionary<int, string>();
				}
				return fileReservations;
			}
		}

		public CheckinService(ISetupConfigurator setupConfigurator, ICheckoutFacade checkoutFacade)
		{
			this.setupConfigurator = setupConfigurator;
			njFileService = this.setupConfigurator.Resolve<INjFileService>();
			this.checkoutFacade = checkoutFacade;
			documentFacade = setupConfigurator.Resolve<IDocumentFacade>();
		}

		public void Init(int clientId, int administratorId, IDocumentDataFacade documentDataFacade)
		{
			this.clientId = clientId;
			this.administratorId = administratorId;
			DocumentDataFacade = documentDataFacade;
			checkoutFacade.DocumentDataFacade = documentDataFacade;

			PotentialFiles = checkoutFacade.GetExternalFilesForClient(clientId);
		}

		public List<ICheckedOutDocumentVM> CheckedOutFiles
		{
			get
			{
				if (checkedOutFiles == null)
				{
					// Built once on first read; later reservations update the existing items
					// rather than rebuilding the list.
					checkedOutFiles = GetCheckedOutFiles();
				}
				return checkedOutFiles;
			}
		}

		private List<ICheckedOutDocumentVM> GetCheckedOutFiles()
		{
			List<ICheckedOutDocumentVM> checkedOutDocuments;
			IEnumerable<Document> documents = DocumentDataFacade.GetCheckoutedDocuments(clientId, administratorId);
			checkedOutDocuments = new List<ICheckedOutDocumentVM>();
			foreach (Document item1 in documents)
			{
				ICheckedOutDocumentVM checkedOutDocumentVM = setupConfigurator.Resolve<ICheckedOutDocumentVM>();

				checkedOutDocumentVM.FileId = item1.Id;
				checkedOutDocumentVM.FileName = item1.FileName;
				checkedOutDocumentVM.FileType = item1.FileExtension;
				checkedOutDocumentVM.FilePath = item1.DocumentNode.RelativePathWithoutClientId;
				checkedOutDocumentVM.CheckSum = item1.CheckedOutCheckSum;
				LockedToFile(checkedOutDocumentVM);

				string fullPath = GetFullPath(checkedOutDocumentVM);
				if (!string.IsNullOrEmpty(fullPath))
				{
					checkedOutDocumentVM.IsFileExist = true;
					// A read-only file is never treated as locked, whatever the facade reports.
					checkedOutDocumentVM.IsFileLocked = !FileHelper.IsFileReadOnly(fullPath) && documentFacade.IsFileLocked(fullPath);

					if (checkedOutDocumentVM.IsFileLocked)
					{
						checkedOutDocumentVM.DoCheckin = false;
						checkedOutDocumentVM.IsFileSplited = false;
					}
					else
					{
						ReEvaluateFile(checkedOutDocumentVM);
						string file;
						// A split file cannot be checked in, so it is excluded; otherwise
						// DoCheckin is true here even when the content is unchanged.
						checkedOutDocumentVM.IsFileSplited = njFileService.CheckIfNjFileIsSplited(fullPath, out file);

						checkedOutDocumentVM.DoCheckin = !checkedOutDocumentVM.IsFileSplited;
					}
				}
				else
				{
					// DoCheckin is left as the resolved view model starts; PerformCheckin still
					// skips the item because no reservation exists for it.
					checkedOutDocumentVM.IsFileExist = false;
				}
				checkedOutDocuments.Add(checkedOutDocumentVM);
			}
			return checkedOutDocuments;
		}

		private void ReEvaluateFile(ICheckedOutDocumentVM checkedOutDocument)
		{
			if (checkedOutDocument.FileFoundOrManuallySelected)
			{
				// Unchanged means the checksum stored at checkout equals the hash of the reserved
				// local file.
				checkedOutDocument.FileUnchanged = string.Equals(checkedOutDocument.CheckSum, checkoutFacade.GetFileHash(FileReservations[checkedOutDocument.FileId]));
			}
			else
			{
				checkedOutDocument.FileUnchanged = false;
			}
		}

		private string GetFullPath(ICheckedOutDocumentVM checkedOutDocumentVM)
		{
			string result = string.Empty;
			if (FileReservations.ContainsKey(checkedOutDocumentVM.FileId))
			{
				FileReservations.TryGetValue(checkedOutDocumentVM.FileId, out result);
			}
			return result;
		}

		private void LockedToFile(ICheckedOutDocumentVM checkedOutDocumentVM)
		{
			bool flag = false;
			// A path can be claimed only once. With one candidate, say "Reports\a.docx" mapping to
			// a single local file, that file is reserved unless another document already holds it.
			// With two or more candidates nothing is reserved and the user must pick one.
			if (FileReservations.ContainsKey(checkedOutDocumentVM.FileId))
			{
				flag = true;
			} else if (PotentialFiles.ContainsKey(FilePathWithName(checkedOutDocumentVM)) && PotentialFiles[FilePathWithName(checkedOutDocumentVM)].Count == 1)
			{
				string file = PotentialFiles[FilePathWithName(checkedOutDocumentVM)].First();
				if (!FileReservations.ContainsValue(file))
				{
					FileReservations.Add(checkedOutDocumentVM.FileId, file);
					flag = true;
				}
			}
			checkedOutDocumentVM.FileFoundOrManuallySelected = flag;
		}

		private string FilePathWithName(ICheckedOutDocumentVM checkedOutDocumentVM)
		{
			return Path.Combine(checkedOutDocumentVM.FilePath, checkedOutDocumentVM.FileName);
		}


		/// <summary>
		/// Keyed by relative path plus file name, each holding the set of local paths found for the
		/// client.
		/// </summary>
		protected Dictionary<string, HashSet<string>> PotentialFiles { get; set; }


		public void SetReplacementFile(ICheckedOutDocumentVM checkedOutDocumentVM, string replacementPath)
		{
			// An existing reservation cannot be replaced. This call is silently ignored, as is a
			// missing file or a path already reserved for another document.
			if (FileReservations.ContainsKey(checkedOutDocumentVM.FileId)) return;
			if (File.Exists(replacementPath))
			{
				string message = string.Empty;
				bool isSplited = njFileService.CheckIfNjFileIsSplited(replacementPath, out message);

				if (isSplited)
				{
					message = ResourcesDocumentManagerModule.Can_Not_Check_In_Shared_File_Must_Merge_First;
					DialogService.DialogProvider.MessageBox.Ok.Show(message, ResourcesDocumentManagerModule.Check_In_Documents, DialogServiceIconEnum.Warning, false);
					return;
				}

				if (!FileReservations.ContainsValue(replacementPath))
				{
					FileReservations.Add(checkedOutDocumentVM.FileId, replacementPath);
					checkedOutDocumentVM.FileFoundOrManuallySelected = true;
					// Only FileUnchanged is recomputed; IsFileExist, IsFileLocked and DoCheckin
					// keep the values set when the list was built.
					ReEvaluateFile(checkedOutDocumentVM);
					OnStateChanged();
				}
			}
		}

		public void PerformCheckin(out List<int> safeFails, out List<int> unsafeFails, out List<string> lockedFiles)
		{
			Dictionary<int, string> toCheckin = new Dictionary<int, string>();

			// Reads the backing field, so CheckedOutFiles must have been read before this call.
			// The indexer cannot fail, because FileFoundOrManuallySelected is only set true once a
			// reservation exists.
			checkedOutFiles.Where(x => x.DoCheckin && x.FileFoundOrManuallySelected).ToList().ForEach(x => toCheckin.Add(x.FileId, FileReservations[x.FileId]));
			// Check-in then uses the current DocumentDataFacade even if the public setter replaced
			// it after Init.
			checkoutFacade.DocumentDataFacade = DocumentDataFacade;
			checkoutFacade.CheckinFiles(toCheckin, out safeFails, out unsafeFails, out lockedFiles);
		}

		public event EventHandler StateChanged;

		private void OnStateChanged()
		{
			if (StateChanged != null)
			{
				StateChanged(this, new EventArgs());
			}
		}
	}
}
