using System;
using System.IO;
using System.Text.RegularExpressions;
using Cyvevia.Bureau.Data.Enums;

namespace Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Services.Impl
{
    public class NjFileService : INjFileService
    {
        /// <summary>
        /// The extension of Torrorix files; their backups are ".~nj".
        /// </summary>
        private const string NjExtension = ".njd";

        private const string SkattPrefix = "Skatt";

        /// <summary>
        /// The metadata entry of a split file, naming its parts.
        /// </summary>
        private const string SplitKey = "Split";

        private readonly IGetNjFileMetaData njFileMetaData;

        public NjFileService(IGetNjFileMetaData njFileMetaData)
        {
            this.njFileMetaData = njFileMetaData;
        }

        public bool IsNjFile(string filePath)
        {
            return string.Equals(Path.GetExtension(filePath), NjExtension, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A file whose metadata can't be read counts as not split.
        /// </summary>
        public bool CheckIfNjFileIsSplited(string filePath, out string file)
        {
            file = null;
            return IsNjFile(filePath) && njFileMetaData.GetMetaData(filePath, out _).TryGetValue(SplitKey, out file) && !string.IsNullOrEmpty(file);
        }

        public bool CheckIfNjFileIsSkatt(string fileName)
        {
            return IsNjFile(fileName) && Path.GetFileName(fileName).StartsWith(SkattPrefix, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Takes the last four digits in a row in the name.
        /// </summary>
        public int GetSkattYearByFileName(string fileName)
        {
            var match = Regex.Match(Path.GetFileNameWithoutExtension(fileName), @"\d{4}", RegexOptions.RightToLeft);
            return match.Success ? int.Parse(match.Value) : 0;
        }

        /// <summary>
        /// The program's name and the document type as its first arguments: "Dokument WordSE".
        /// </summary>
        public string GetBasicSystemCommand(string programName, DocumentTypeEnum documentType)
        {
            return programName + " " + documentType;
        }
    }
}
