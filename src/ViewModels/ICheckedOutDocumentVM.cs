/*
 * Declares the per-file checkin row: id, name, type, path, checksum and status text, plus flags
 * for found or manually selected, unchanged, split, locked, existing and chosen for checkin.
 */
namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
	internal interface ICheckedOutDocumentVM
	{
		bool FileFoundOrManuallySelected { get; set; }

		bool FileUnchanged { get; set; }

		bool IsFileSplited { get; set; }

		bool DoCheckin { get; set; }

		string CheckSum { get; set; }

		string FileName { get; set; }

		string FileType { get; set; }

		string FilePath { get; set; }

		string Status { get; set; }

		int FileId { get; set; }

		bool IsFileLocked { get; set; }

		bool IsFileExist { get; set; }
	}
}
