using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.Documents;
using Microsoft.Office.Interop.Outlook;

namespace Cyvevia.Bureau.Base.Commands
{
    /// <summary>
    /// Makes the mail in Outlook and shows it, so the user can edit and send it there.
    /// </summary>
    public class SendMailCommand : ISendMailCommand
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(SendMailCommand));

        /// <summary>
        /// The keys of templateData that fill the mail; other keys are ignored. The tags are not used for the
        /// mail itself.
        /// </summary>
        public const string SubjectKey = "Subject";
        public const string BodyKey = "Body";

        public bool SendEmailFromClientExecute(int clientId, List<SlimPersonSelectEmail> recipients, string senderEmail, List<KeyValuePair<string, string>> templateData, int[] tagIds, List<Document> documents, IDocumentFacade documentFacade)
        {
            // Outlook missing or refusing an attachment fails through COM: no mail is made.
            try
            {
                var app = new Application();
                MailItem mail = app.CreateItem(OlItemType.olMailItem);

                mail.SentOnBehalfOfName = senderEmail;
                mail.To = Addresses(recipients, EmailRecipientTypeEnum.To);
                mail.CC = Addresses(recipients, EmailRecipientTypeEnum.Cc);
                mail.BCC = Addresses(recipients, EmailRecipientTypeEnum.Bcc);

                foreach (var pair in templateData ?? new List<KeyValuePair<string, string>>())
                {
                    if (pair.Key == SubjectKey)
                        mail.Subject = pair.Value;
                    else if (pair.Key == BodyKey)
                        mail.Body = pair.Value;
                }

                foreach (var document in documents)
                    mail.Attachments.Add(documentFacade.GetDocumentPath(document));

                mail.Display(false);
                return true;
            }
            catch (COMException ex)
            {
                Log.Error("The mail could not be made in Outlook.", ex);
                return false;
            }
        }

        /// <summary>
        /// The addresses of one recipient type, separated by "; " as Outlook takes them.
        /// </summary>
        private static string Addresses(List<SlimPersonSelectEmail> recipients, EmailRecipientTypeEnum type)
        {
            return string.Join("; ", recipients.Where(x => x.SelectedEmailRecipientTypeEnum == type).Select(x => x.Email));
        }
    }
}
