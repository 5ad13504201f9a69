/*
 * Picks the e-mail addresses of a person that should receive a message and hands them to the
 * send-mail command. Do first asks CheckIfClientHasMultiEmails whether there is more than one
 * candidate address. If there is, or if the caller forces it, a selection dialog lets the user
 * pick recipients, tags and template data. Otherwise the person's own non-empty addresses go
 * straight to the To field; a client with no own address gets its single contact person's address
 * instead. Nothing is sent when no address ends up selected.
 */
using Cyvevia.Base.Services.DialogService.DialogProvider;
using Cyvevia.Bureau.Base.Commands;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Base.Tasks;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services.Documents;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.OutlookInteraction.ViewModels;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.OutlookInteraction.Views;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.OutlookInteraction.Model.Impl
{
    public class SendEmailTask : ISendEmailTask
    {
        private readonly ISetupConfigurator configurator;
        private readonly IGetContactPersonTask getContactPersonTask;
       
        public SendEmailTask(ISetupConfigurator configurator, IGetContactPersonTask getContactPersonTask)
        {       
            this.getContactPersonTask = getContactPersonTask;
            this.configurator = configurator;
        }

        /// <summary>
        /// With isClient true, the invoice address and the contact persons also count as
        /// candidates; with false, only Email and Email2 are considered.
        /// </summary>
        public void Do(Person person, string logInAdminId, string dialogTitle, bool alwaysShowDialog, bool isClient = true)
        {
            var list = new List<SlimPersonSelectEmail>();
            var tagsIds = new int[0];
            List<KeyValuePair<string, string>> templateData = null;

            // Example: Email set, Email2 empty and one contact person with an e-mail makes two
            // candidates, so the dialog opens even when alwaysShowDialog is false.
            if (alwaysShowDialog || CheckIfClientHasMultiEmails(person, isClient))
            {
                var select = configurator.Resolve<ISelectMultiPersonVM>();
                select.Init(person);

                ShowDialogDefault.ShowDialog<SelectMultiPersonView>(select, new DialogOptions
                {
                    DialogTitle = dialogTitle,
                    AllowResize = true,
                    DialogSize = new Size(565, 465)
                });

                // If the dialog is cancelled, the list stays empty and the send at the end is
                // skipped.
                if (select.IsOkExecuted)
                {
                    list = select.PersonsB.Value.Where(x => x.IsSelected).ToList();
                    tagsIds = select.SelectedTagsIds;
                    templateData = select.GetTemplateData();
                }  
            }
            else
            {
                if (string.IsNullOrEmpty(person.Email) == false)
                {
                    list.Add(new SlimPersonSelectEmail
                    {
                        Id = person.Id,
                        Email = person.Email,
                        SelectedEmailRecipientTypeEnum = EmailRecipientTypeEnum.To
                    });
                }

                if (string.IsNullOrEmpty(person.Email2) == false)
                {
                    list.Add(new SlimPersonSelectEmail
                    {
                        Id = person.Id,
                        Email = person.Email2,
                        SelectedEmailRecipientTypeEnum = EmailRecipientTypeEnum.To
                    });
                }

                if (isClient)
                {
                    if (string.IsNullOrEmpty(person.EmailInvoice) == false)
                    {
                        list.Add(new SlimPersonSelectEmail
                        {
                            Id = person.Id,
                            Email = person.EmailInvoice,
                            SelectedEmailRecipientTypeEnum = EmailRecipientTypeEnum.To
                        });
                    }

                    // On this path the own addresses plus the contacts with an e-mail number at
                    // most one, so a contact is used only when the person has no own address.
                    List<SlimContactPerson> contactPersons = GetContactPersons(person);

                    if (list.Any() == false)
                    {
                        if (contactPersons.Count(x => string.IsNullOrEmpty(x.EmailId) == false) == 1)
                        {
                            SlimContactPerson contactPersonWithEmail = contactPersons.SingleOrDefault(x => string.IsNullOrEmpty(x.EmailId) == false);
                            if (contactPersonWithEmail != null)
                            {
                                list.Add(new SlimPersonSelectEmail
                                {
                                    Id = contactPersonWithEmail.PersonId,
                                    Email = contactPersonWithEmail.EmailId,
                                    IsContactPerson = true,
                                    SelectedEmailRecipientTypeEnum = EmailRecipientTypeEnum.To
                                });
                            }
                        }
                    }
                }
            }

            // On the direct path the command gets null template data and an empty tag array.
            if (list.Any())
            {
                configurator.Resolve<ISendMailCommand>().SendEmailFromClientExecute(person.Id, list, logInAdminId, templateData, tagsIds, new List<Document>(), null);
            }
        }

        /// <summary>
        /// Own addresses are counted first, with an early return above one, so contact persons are
        /// fetched only when that count alone does not decide.
        /// </summary>
        private bool CheckIfClientHasMultiEmails(Person person, bool isClient)
        {
            var count = 0;

            if (string.IsNullOrEmpty(person.Email) == false)
            {
                count++;
            }

            if (string.IsNullOrEmpty(person.Email2) == false)
            {
                count++;
            }

            if (isClient && string.IsNullOrEmpty(person.EmailInvoice) == false)
            {
                count++;
            }

            if (count > 1)
                return true;

            if (isClient)
            {
                List<SlimContactPerson> contactPersons = GetContactPersons(person);

                // Contacts are added to the own-address count: one own address plus one contact
                // with an e-mail gives two, which returns true.
                count += contactPersons.Count(x => string.IsNullOrEmpty(x.EmailId) == false);

                if (count > 1)
                    return true;
            }

            return false;
        }

        public List<SlimContactPerson> GetContactPersons(Person person)
        {
            // A null person yields an empty list without calling the contact task.
            if (person == null)
            {
                return new List<SlimContactPerson>();
            }

            var list = getContactPersonTask.Do(person, string.Empty);
            return list.ToList();
        }
    }
}
