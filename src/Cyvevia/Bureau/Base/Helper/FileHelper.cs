/*
 * Reads whether a file is read-only and clears that flag. Both methods go through FileInfo, so a
 * missing path throws.
 */
using System.IO;

namespace Cyvevia.Bureau.Base.Helper
{
    /// <summary>
    /// The read-only flag of files.
    /// </summary>
    public static class FileHelper
    {
        public static bool IsFileReadOnly(string path)
        {
            return new FileInfo(path).IsReadOnly;
        }

        public static void RemoveReadOnlyFlag(string path)
        {
            new FileInfo(path).IsReadOnly = false;
        }
    }
}
