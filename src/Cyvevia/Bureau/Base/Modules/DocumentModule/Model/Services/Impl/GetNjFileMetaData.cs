using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using Newtonsoft.Json;

namespace Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Services.Impl
{
    /// <summary>
    /// A Torrorix file is a zip package; its metadata is the package's entry "metadata.json", a JSON
    /// object of strings. Dates in it are written yyyy-MM-dd.
    /// </summary>
    public class GetNjFileMetaData : IGetNjFileMetaData
    {
        private const string MetaDataEntryName = "metadata.json";
        private const string CheckedOutKey = "CheckedOut";
        private const string FiscalYearStartKey = "FiscalYearStart";
        private const string FiscalYearEndKey = "FiscalYearEnd";

        public Dictionary<string, string> GetMetaData(string filePath, out string errorMessage)
        {
            errorMessage = null;
            try
            {
                using (var stream = File.OpenRead(filePath))
                using (var package = new ZipArchive(stream, ZipArchiveMode.Read))
                {
                    return Read(package);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                return new Dictionary<string, string>();
            }
        }

        public void AddMetaData(string filePath, string key, string value, out string errorMessage)
        {
            errorMessage = Change(filePath, metaData => metaData[key] = value);
        }

        public void RemoveCheckedOutMetadata(string filePath, out string errorMessage)
        {
            errorMessage = Change(filePath, metaData => metaData.Remove(CheckedOutKey));
        }

        /// <summary>
        /// The text is "first day - last day", or only the year when a day is missing.
        /// </summary>
        public string GetFiscalYear(Dictionary<string, string> metaData, string filePath, out DateTime? startDate, out DateTime? endDate, out string year)
        {
            metaData = metaData ?? GetMetaData(filePath, out _);
            startDate = ReadDate(metaData, FiscalYearStartKey);
            endDate = ReadDate(metaData, FiscalYearEndKey);
            year = endDate?.Year.ToString();
            return startDate.HasValue && endDate.HasValue ? $"{startDate:yyyy-MM-dd} - {endDate:yyyy-MM-dd}" : year;
        }

        private static DateTime? ReadDate(Dictionary<string, string> metaData, string key)
        {
            return metaData.TryGetValue(key, out var text) && DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
                ? date
                : (DateTime?) null;
        }

        /// <summary>
        /// Rewrites the metadata entry after the change; returns the error, or null.
        /// </summary>
        private static string Change(string filePath, Action<Dictionary<string, string>> change)
        {
            try
            {
                using (var stream = File.Open(filePath, FileMode.Open))
                using (var package = new ZipArchive(stream, ZipArchiveMode.Update))
                {
                    var metaData = Read(package);
                    change(metaData);
                    package.GetEntry(MetaDataEntryName)?.Delete();
                    using (var writer = new StreamWriter(package.CreateEntry(MetaDataEntryName).Open()))
                    {
                        writer.Write(JsonConvert.SerializeObject(metaData));
                    }
                }

                return null;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        private static Dictionary<string, string> Read(ZipArchive package)
        {
            var entry = package.GetEntry(MetaDataEntryName);
            if (entry == null)
            {
                return new Dictionary<string, string>();
            }

            using (var reader = new StreamReader(entry.Open()))
            {
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(reader.ReadToEnd());
            }
        }
    }
}
