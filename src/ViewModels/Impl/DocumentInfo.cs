/*
 * Holds a file path and derives its file-name part on every read, so "C:\docs\a.pdf" gives
 * "a.pdf".
 */
using System.IO;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl
{
    public class DocumentInfo : IDocumentInfo
    {
        public string Path { get; set; }

        public string Name
        {
            get { return System.IO.Path.GetFileName(Path); }
        }
    }
}
