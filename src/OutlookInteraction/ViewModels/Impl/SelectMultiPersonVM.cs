using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Cyvevia.Bureau.Base.Commands;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Base.Tasks;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.OutlookInteraction.ViewModels.Impl
{
    /// <summary>
    /// The recipients dialog: a client's own addresses and its contact persons' addresses to tick, each sent
    /// as To, CC or BCC, and the mail's subject and text. OK sets IsOkExecuted and closes; Cancel closes.
    /// </summary>
    public class SelectMultiPersonVM : ISelectMultiPersonVM
    {
        private readonly IGetContactPersonTask getContactPersonTask;

        public SelectMultiPersonVM(ISetupConfigurator configurator, IGetContactPersonTask getContactPersonTask)
        {
            this.getContactPersonTask = getContactPersonTask;
            PersonsB = configurator.CreateCollection<SlimPersonSelectEmail>();
            EmailRecipientTypesB = configurator.CreateCollection<EmailRecipientTypeEnum>();
            foreach (EmailRecipientTypeEnum type in Enum.GetValues(typeof(EmailRecipientTypeEnum)))
                EmailRecipientTypesB.Value.Add(type);
            SubjectB = configurator.Create<string>();
            BodyB = configurator.Create<string>();
            OkCommand = configurator.CreateCommand(() =>
            {
                IsOkExecuted = true;
                CloseRequest?.Invoke(this, EventArgs.Empty);
            });
            CancelCommand = configurator.CreateCommand(() => CloseRequest?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler CloseRequest;
        public Func<bool> CanBeClosed { get; set; }
        public Action PerformOnClose { get; set; }
        public object ReturnedOnClose { get; set; }
        public ICommand OkCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        public bool IsOkExecuted { get; set; }
        public IBoundCollection<SlimPersonSelectEmail> PersonsB { get; set; }
        public IBoundCollection<EmailRecipientTypeEnum> EmailRecipientTypesB { get; set; }
        public IBoundProperty<string> SubjectB { get; set; }
        public IBoundProperty<string> BodyB { get; set; }

        /// <summary>
        /// No tags are kept for mails here, so none can be chosen.
        /// </summary>
        public int[] SelectedTagsIds { get; } = new int[0];

        public void Init(List<SlimPersonSelectEmail> persons)
        {
            PersonsB.Value.Clear();
            foreach (var person in persons)
                PersonsB.Value.Add(person);
        }

        public void Init(Person person)
        {
            var persons = new List<SlimPersonSelectEmail>();
            CheckIfClientHasMultiEmails(person, ref persons);
            Init(persons);
        }

        /// <summary>
        /// Replaces the list with every address the client is mailed at, as To: its e-mail, second e-mail and
        /// invoice e-mail, then its contact persons' e-mails. True when that is more than one address.
        /// </summary>
        public bool CheckIfClientHasMultiEmails(Person client, ref List<SlimPersonSelectEmail> contactPersonList)
        {
            var own = new[] { client.Email, client.Email2, client.EmailInvoice }
                .Select(x => new SlimPersonSelectEmail { Id = client.Id, Email = x });
            var contacts = getContactPersonTask.Do(client, string.Empty)
                .Select(x => new SlimPersonSelectEmail { Id = x.PersonId, Email = x.EmailId, IsContactPerson = true });
            contactPersonList = own.Concat(contacts).Where(x => !string.IsNullOrEmpty(x.Email)).ToList();
            return contactPersonList.Count > 1;
        }

        /// <summary>
        /// The subject and text as the mail command takes them.
        /// </summary>
        public List<KeyValuePair<string, string>> GetTemplateData()
        {
            return new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>(SendMailCommand.SubjectKey, SubjectB.Value),
                new KeyValuePair<string, string>(SendMailCommand.BodyKey, BodyB.Value)
            };
        }
    }
}
