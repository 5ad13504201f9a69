using System;
using System.Collections.Generic;

namespace Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Services
{
    /// <summary>
    /// The metadata a Torrorix file carries inside it (string values by key), so that it travels
    /// with every copy of the file. A file that can't be read or written gives errorMessage.
    /// </summary>
    public interface IGetNjFileMetaData
    {
        /// <summary>
        /// All entries; none when the file can't be read.
        /// </summary>
        Dictionary<string, string> GetMetaData(string filePath, out string errorMessage);

        /// <summary>
        /// Sets the entry, adding it when missing.
        /// </summary>
        void AddMetaData(string filePath, string key, string value, out string errorMessage);

        /// <summary>
        /// Removes the entry that marks the file as checked out.
        /// </summary>
        void RemoveCheckedOutMetadata(string filePath, out string errorMessage);

        /// <summary>
        /// The fiscal year the file was made for, from metaData or, when that is null, from the file:
        /// its first and last day and the year it ends in. Returns it as text for messages.
        /// </summary>
        string GetFiscalYear(Dictionary<string, string> metaData, string filePath, out DateTime? startDate, out DateTime? endDate, out string year);
    }
}
