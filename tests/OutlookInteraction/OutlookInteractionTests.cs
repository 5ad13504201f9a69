/*
 * Drives mail sending and activity export through their view models and tasks, capturing standard
 * output to check the items they produce. Each test starts from a new container and store and
 * saves its client and documents. It then runs the command inside ConsoleOutput and searches the
 * captured text for the recipient, attachment, subject and time lines. The export tests pin the
 * time rule: a past activity goes to today from 8 to 9, and a later one goes to 8 to 9 on its own
 * day.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyvevia.Bureau.Base.Commands;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Services;
using Cyvevia.Bureau.Data.Services.Documents;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.OutlookInteraction.Model;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.OutlookInteraction.ViewModels;
using Unity;
using Xunit;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Tests.OutlookInteraction
{
    /// <summary>
    /// The Outlook stand-in writes each item it shows to standard output, which the tests read. The
    /// recipients dialog and SendEmailTask.Do name the WPF view, so the tests start at the view model.
    /// </summary>
    public class OutlookInteractionTests
    {
        private readonly IUnityContainer container;

        public OutlookInteractionTests()
        {
            container = TestSetup.Start();
        }

        [Fact]
        public void MailsTwoDocumentsToBothAddressesOfTheClientInOneMail()
        {
            var client = TestSetup.Save(new Person { FirstName = "Anna", LastName = "Berg", Email = "anna@berg.dk", Email2 = "office@berg.dk" });
            var node = TestSetup.Save(new DocumentNode { ClientFk = client.Id, Path = client.Id + @"\Archive", NodeName = "Archive" });
            var documents = new List<Document>
            {
                TestSetup.Save(new Document { ClientFk = client.Id, DocumentNodeFk = node.Id, FileName = "a.pdf" }),
                TestSetup.Save(new Document { ClientFk = client.Id, DocumentNodeFk = node.Id, FileName = "b.docx" })
            };
            // Init loads the client's addresses as rows; selecting them all and pressing OK is
            // what the dialog does when the user keeps both.
            var vm = container.Resolve<ISelectMultiPersonVM>();
            vm.Init(client);
            foreach (var person in vm.PersonsB.Value)
                person.IsSelected = true;
            vm.OkCommand.Execute(null);

            // Both selected addresses and both documents go into one call, and the command must
            // return true.
            var output = ConsoleOutput(() => Assert.True(container.Resolve<ISendMailCommand>().SendEmailFromClientExecute(client.Id,
                vm.PersonsB.Value.Where(x => x.IsSelected).ToList(), "me@bureau.dk", vm.GetTemplateData(), vm.SelectedTagsIds, documents,
                container.Resolve<IDocumentFacade>())));

            var folder = Path.Combine(SystemManager.RootFolderPathForDocumentManager, node.Path);
            // Exactly one line starts with the mail header, so two recipients and two files still
            // make a single mail.
            Assert.Single(output.Split('\n'), x => x.StartsWith("Outlook mail"));
            Assert.Contains("To: anna@berg.dk; office@berg.dk", output);
            // Attachments are the stored files in the node's folder under the document root,
            // listed in the order given and joined by "; ".
            Assert.Contains("Attachments: " + Path.Combine(folder, "a.pdf") + "; " + Path.Combine(folder, "b.docx"), output);
        }

        [Fact]
        public void MailsAClientWithOneAddressWithoutAsking()
        {
            var client = TestSetup.Save(new Person { CompanyName = "Berg ApS", EmailInvoice = "invoice@berg.dk" });
            var recipients = new List<SlimPersonSelectEmail>();

            // With one address the check returns false, so no selection dialog is needed; the send
            // then gets whatever list the check leaves in recipients.
            Assert.False(container.Resolve<ISelectMultiPersonVM>().CheckIfClientHasMultiEmails(client, ref recipients));
            var output = ConsoleOutput(() => container.Resolve<ISendMailCommand>().SendEmailFromClientExecute(client.Id, recipients, "me@bureau.dk",
                null, new int[0], new List<Document>(), null));

            // The invoice address is the client's only address, and it becomes the recipient.
            Assert.Contains("To: invoice@berg.dk", output);
        }

        [Fact]
        public void ExportsAPastActivityAsAnAppointmentToday()
        {
            var client = TestSetup.Save(new Person { CompanyName = "Berg ApS" });
            // Start is three days ago at 14:00, so it lies in the past.
            var activity = new Activity { ClientFk = client.Id, StartDate = DateTime.Today.AddDays(-3).AddHours(14), Subject = "Annual accounts", Text = "Bring the receipts" };

            // Nobody saves the appointment here, so the task reports it as not saved.
            var output = ConsoleOutput(() => Assert.False(container.Resolve<IExportActivityTask>().Do(this, activity)));

            // The subject joins the activity's subject and the client's company name with " - ".
            Assert.Contains("Subject: Annual accounts - Berg ApS", output);
            // A past start is replaced by today, 08:00 to 09:00; the original 14:00 is not kept.
            Assert.Contains($"Start: {DateTime.Today.AddHours(8):yyyy-MM-dd HH:mm}, End: {DateTime.Today.AddHours(9):yyyy-MM-dd HH:mm}", output);
            Assert.Contains("Body: Bring the receipts", output);
        }

        [Fact]
        public void ExportsALaterActivityAsAnAppointmentFromEightOnItsDay()
        {
            var client = TestSetup.Save(new Person { CompanyName = "Berg ApS" });
            var tomorrow = DateTime.Today.AddDays(1);
            var activity = new Activity { ClientFk = client.Id, StartDate = tomorrow.AddHours(14.5), Subject = "Audit", Text = "" };

            var output = ConsoleOutput(() => container.Resolve<IExportActivityTask>().Do(this, activity));

            // A future start keeps its day but moves to 08:00 with one hour's length: tomorrow
            // 14:30 becomes tomorrow 08:00 to 09:00.
            Assert.Contains($"Start: {tomorrow.AddHours(8):yyyy-MM-dd HH:mm}, End: {tomorrow.AddHours(9):yyyy-MM-dd HH:mm}", output);
        }

        /// <summary>
        /// Runs the action with Console.Out redirected to a StringWriter and returns what was
        /// written; the finally restores the previous writer even when an assertion inside fails,
        /// so later output is not captured.
        /// </summary>
        private static string ConsoleOutput(Action action)
        {
            var standardOutput = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(standardOutput);
            }
            return writer.ToString();
        }
    }
}
