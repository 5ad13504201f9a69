using System.Collections.Generic;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Tasks
{
    public interface ICopyToClipboardTask
    {
        /// <summary>
        /// Puts the documents' files on the clipboard as a file drop list, as Explorer's Copy does.
        /// </summary>
        void Do(List<Document> documents);
    }
}
