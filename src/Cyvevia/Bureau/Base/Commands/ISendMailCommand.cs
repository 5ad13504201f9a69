using System.Collections.Generic;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.Documents;

namespace Cyvevia.Bureau.Base.Commands
{
    public interface ISendMailCommand
    {
        /// <summary>
        /// Opens one Outlook mail from senderEmail to the recipients, each as To, CC or BCC, with the documents'
        /// files attached and the subject and text taken from templateData; true when the mail was made.
        /// documentFacade may be null when there are no documents.
        /// </summary>
        bool SendEmailFromClientExecute(int clientId, List<SlimPersonSelectEmail> recipients, string senderEmail, List<KeyValuePair<string, string>> templateData, int[] tagIds, List<Document> documents, IDocumentFacade documentFacade);
    }
}
