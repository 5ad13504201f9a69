using System;
using System.Configuration;

namespace Cyvevia.Bureau.Data.Services
{
    /// <summary>
    /// Where the document archive lives, from the app settings of the same names (environment
    /// variables in them are expanded). The start and tests may set other values.
    /// </summary>
    public static class SystemManager
    {
        /// <summary>
        /// The folder that holds one folder per client; DocumentNode paths are relative to it.
        /// </summary>
        public static string RootFolderPathForDocumentManager { get; set; } = Read(nameof(RootFolderPathForDocumentManager));

        /// <summary>
        /// The name of each client's top folder, below its client folder.
        /// </summary>
        public static string ParentDocumentFolderName { get; set; } = Read(nameof(ParentDocumentFolderName));

        /// <summary>
        /// The name of the metadata entry that ties a Torrorix file to its client.
        /// </summary>
        public static string BureauMetaDataKeyName { get; set; } = Read(nameof(BureauMetaDataKeyName));

        /// <summary>
        /// The Torrorix document program (stubs/NjProgram stands in for it here).
        /// </summary>
        public static string NjProgramPath { get; set; } = Read(nameof(NjProgramPath));

        private static string Read(string key)
        {
            var value = ConfigurationManager.AppSettings[key];
            return value == null ? null : Environment.ExpandEnvironmentVariables(value);
        }
    }
}
