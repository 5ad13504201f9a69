/*
 * Holds the state of one checked-out document row in the check-in dialog. This covers its id,
 * name, type, path and checksum, the user's DoCheckin choice, and five flags about the file on
 * disk. Each setter raises its own change notification. The five flag setters also notify Status,
 * because Status is computed from those flags rather than stored, so a bound view redraws the
 * status text whenever any flag changes. The class does not work out the flags itself; it only
 * keeps the values assigned to it.
 */
using Cyvevia.Bureau.Base.Services.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Properties;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    internal class CheckedOutDocumentVM : ViewModelBase, ICheckedOutDocumentVM
    {
        private readonly ISetupConfigurator setupConfigurator;
        /// <summary>
        /// True when the file was located on disk or the user picked a replacement; neither OK
        /// status text can appear without it.
        /// </summary>
        private bool fileFoundOrManuallySelected;
        /// <summary>
        /// Read only after the found-or-selected check passes, to choose between the two OK texts.
        /// </summary>
        private bool fileUnchanged;
        private bool isFileSplited;
        private string checkSum;
        private string fileName;
        private string fileType;
        private bool doCheckin;
        private string filePath;
        private string status;
        private int fileId;
        private bool isFileLocked;
        private bool isFileExist;

        public CheckedOutDocumentVM(ISetupConfigurator setupConfigurator)
        {
            this.setupConfigurator = setupConfigurator;
        }
        public bool IsFileLocked
        {
            get
            {
                return isFileLocked;
            }
            set
            {
                isFileLocked = value;
                RaisePropertyChanged(() => IsFileLocked);
                RaisePropertyChanged(() => Status);
            }
        }

        public bool FileFoundOrManuallySelected
        {
            get
            {
                return fileFoundOrManuallySelected;
            }
            set
            {
                fileFoundOrManuallySelected = value;
                RaisePropertyChanged(() => FileFoundOrManuallySelected);
                RaisePropertyChanged(() => Status);
            }
        }

        public bool FileUnchanged
        {
            get
            {
                return fileUnchanged;
            }
            set
            {
                fileUnchanged = value;
                RaisePropertyChanged(() => FileUnchanged);
                RaisePropertyChanged(() => Status);
            }
        }

        public bool IsFileSplited
        {
            get
            {
                return isFileSplited;
            }
            set
            {
                isFileSplited = value;
                RaisePropertyChanged(() => IsFileSplited);
                RaisePropertyChanged(() => Status);
            }
        }

        public bool IsFileExist
        {
            get
            {
                return isFileExist;
            }
            set
            {
                isFileExist = value;
                RaisePropertyChanged(() => IsFileExist);
                RaisePropertyChanged(() => Status);
            }
        }

        public string CheckSum
        {
            get { return checkSum; }
            set
            {
                checkSum = value;
                RaisePropertyChanged(() => CheckSum);
            }
        }

        public string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
                RaisePropertyChanged(() => FileName);
            }
        }

        public string FileType
        {
            get { return fileType; }
            set
            {
                fileType = value;
                RaisePropertyChanged(() => FileType);
            }
        }

        /// <summary>
        /// This is the per-row selection. The dialog's OK command stays disabled until at least one
        /// row has it set.
        /// </summary>
        public bool DoCheckin
        {
            get { return doCheckin; }
            set
            {
                doCheckin = value;
                RaisePropertyChanged(() => DoCheckin);
            }
        }

        public string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                RaisePropertyChanged(() => FilePath);
            }
        }

        public string Status
        {
            get
            {
                // The checks run in a fixed priority. A missing file beats everything, then a
                // lock, then a split, and only after those does the found-or-selected flag matter.
                if (!IsFileExist)
                    return ResourcesDocumentManagerModule.File_Not_Found;
                if (isFileLocked)
                    return ResourcesDocumentManagerModule.File_Islocked_Or_Is_Already_Inuse_By_Another_Application;
                // A split file must be merged first; this text wins even if it was found or
                // selected.
                if (IsFileSplited)
                    return ResourcesDocumentManagerModule.File_Is_Shared_And_Must_Merge_Together;
                // Example: the file exists, is not locked, is not split and was found, with
                // FileUnchanged false, so the result is Ok. With FileUnchanged true the next
                // branch gives Ok_Without_Changing_File.
                if (FileFoundOrManuallySelected && !FileUnchanged)
                    return ResourcesDocumentManagerModule.Ok;
                if (FileFoundOrManuallySelected && FileUnchanged)
                    return ResourcesDocumentManagerModule.Ok_Without_Changing_File;
                // This is reached when the file exists and is free and unsplit but was neither
                // found nor selected. It then reports the same text as a missing file.
                return ResourcesDocumentManagerModule.File_Not_Found;
            }
            // The setter stores the value and notifies, but the getter never reads the status
            // field. Assigning Status therefore only forces a refresh of the computed text.
            set
            {
                status = value;
                RaisePropertyChanged(() => Status);
            }
        }

        public int FileId
        {
            get { return fileId; }
            set
            {
                fileId = value;
                RaisePropertyChanged(() => FileId);
            }
        }
    }
}
