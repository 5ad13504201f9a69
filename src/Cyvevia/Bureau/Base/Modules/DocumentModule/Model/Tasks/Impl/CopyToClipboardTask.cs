using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.Documents;

namespace Cyvevia.Bureau.Base.Modules.DocumentModule.Model.Tasks.Impl
{
    public class CopyToClipboardTask : ICopyToClipboardTask
    {
        private readonly IDocumentFacade documentFacade;

        public CopyToClipboardTask(ISetupConfigurator configurator)
        {
            documentFacade = configurator.Resolve<IDocumentFacade>();
        }

        public void Do(List<Document> documents)
        {
            var files = new StringCollection();
            files.AddRange(documents.Select(x => documentFacade.GetDocumentPath(x)).ToArray());
            Clipboard.SetFileDropList(files);
        }
    }
}
