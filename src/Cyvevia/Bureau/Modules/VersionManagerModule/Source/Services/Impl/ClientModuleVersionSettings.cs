using System.Configuration;

namespace Cyvevia.Bureau.Modules.VersionManagerModule.Source.Services.Impl
{
    /// <summary>
    /// Which parts of the client module the installed edition offers, from the app settings of the
    /// same names ("true" turns a part on). The start and tests may set other values.
    /// </summary>
    public static class ClientModuleVersionSettings
    {
        /// <summary>
        /// Folder templates: choosing a client's template and linking folders to it.
        /// </summary>
        public static bool ShowCreateClientFromTemplate { get; set; } = Read(nameof(ShowCreateClientFromTemplate));

        /// <summary>
        /// Checking documents out to a local folder and back in.
        /// </summary>
        public static bool ShowCheckInCheckOutDocument { get; set; } = Read(nameof(ShowCheckInCheckOutDocument));

        private static bool Read(string key)
        {
            bool.TryParse(ConfigurationManager.AppSettings[key], out var value);
            return value;
        }
    }
}
