/*
 * Tests the task that fills template placeholders and creates documents from templates. The
 * constructor saves a logged-in user whose office carries bureau information.
 * GivesEachFieldItsValue builds a client with addresses of three types, two fiscal years and four
 * custom fields. It then checks the placeholder-to-value map that GetFieldValues returns. The
 * second test runs Do on a text template and expects the document to end up with the template's
 * text, placeholder unfilled.
 */
using System;
using System.IO;
using System.Linq;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Enums;
using Cyvevia.Bureau.Data.Services;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks;
using Unity;
using Xunit;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Tests.Model
{
    public class CreateDocumentFromTemplateTaskTests
    {
        private readonly ICreateDocumentFromTemplateTask task;
        private readonly Person user;
        private readonly Office office;

        public CreateDocumentFromTemplateTaskTests()
        {
            var container = TestSetup.Start();
            // The office supplies {{Client.Office}} through the client's Office. Its
            // BureauInformation supplies the {{User.Office...}} and {{Company...}} values.
            office = new Office { Name = "Main office", BureauInformation = new BureauInformation { City = "Lund", Telephone = "046-1" } };
            user = TestSetup.Save(new Person { FirstName = "Ulla", Office = office });
            TestSetup.LogIn(container, user.Id);
            task = container.Resolve<ICreateDocumentFromTemplateTask>();
        }

        [Fact]
        public void GivesEachFieldItsValue()
        {
            var client = TestSetup.Save(new Person { CompanyName = "Acme AB", Office = office, CategoryType = new CategoryType { Name = "A" }, PersonType = new PersonType { Name = "AB" } });
            // Both years run from January 1 to December 31 based on today's date, so thisYear
            // always contains today. Its year-bound field is the one expected as OwnDefinedYB1.
            var thisYear = TestSetup.Save(new FiscalYear { ClientFk = client.Id, StartDate = new DateTime(DateTime.Today.Year, 1, 1), EndDate = new DateTime(DateTime.Today.Year, 12, 31) });
            var lastYear = TestSetup.Save(new FiscalYear { ClientFk = client.Id, StartDate = new DateTime(DateTime.Today.Year - 1, 1, 1), EndDate = new DateTime(DateTime.Today.Year - 1, 12, 31) });
            // There is one address per type, and each placeholder reads its own type: Post gives
            // PostCity, Visit gives VisitAddress1, Invoice gives InvoicePostNo.
            TestSetup.Save(new Address { PersonFk = client.Id, AddressTypeFk = (int) AddressTypeEnum.Post, City = "Malmö" });
            TestSetup.Save(new Address { PersonFk = client.Id, AddressTypeFk = (int) AddressTypeEnum.Visit, Address1 = "Storgatan 1" });
            TestSetup.Save(new Address { PersonFk = client.Id, AddressTypeFk = (int) AddressTypeEnum.Invoice, PostalCode = "211 20" });
            // Fields are numbered by their definition's Order and not by save order. The Text
            // field with Order 2 becomes OwnDefined2, and the Date field with Order 1 becomes
            // OwnDefined1.
            TestSetup.Save(Field(client, false, null, 2, "Text", CustomFieldTypeEnum.Text));
            // The Date field's stored text 20230115 is expected back as the short date of 15
            // January 2023 in the current culture.
            TestSetup.Save(Field(client, false, null, 1, "20230115", CustomFieldTypeEnum.Date));
            TestSetup.Save(Field(client, true, thisYear.Id, 1, "This year", CustomFieldTypeEnum.Text));
            // This field also has Order 1, so only its fiscal year keeps it from being picked as
            // OwnDefinedYB1.
            TestSetup.Save(Field(client, true, lastYear.Id, 1, "Last year", CustomFieldTypeEnum.Text));

            // ToDictionary throws on a duplicate key, so each placeholder must appear only once.
            // The extra texts are numbered from 1, so the second one, two, fills {{CustomText2}}.
            var values = task.GetFieldValues(client, user, office, new[] { "one", "two" }).ToDictionary(x => x.Key, x => x.Value);

            Assert.Equal("Acme AB", values["{{Client.Name}}"]);
            Assert.Equal("Malmö", values["{{Client.PostCity}}"]);
            Assert.Equal("Storgatan 1", values["{{Client.VisitAddress1}}"]);
            Assert.Equal("211 20", values["{{Client.InvoicePostNo}}"]);
            Assert.Equal("Main office", values["{{Client.Office}}"]);
            Assert.Equal(new DateTime(2023, 1, 15).ToShortDateString(), values["{{Client.OwnDefined1}}"]);
            Assert.Equal("Text", values["{{Client.OwnDefined2}}"]);
            // No field has Order 3, yet the key is still present, with a null value.
            Assert.Null(values["{{Client.OwnDefined3}}"]);
            Assert.Equal("This year", values["{{Client.OwnDefinedYB1}}"]);
            Assert.Equal("Ulla", values["{{User.FirstName}}"]);
            Assert.Equal("Lund", values["{{User.Office.PostCity}}"]);
            Assert.Equal("046-1", values["{{Company.Phone}}"]);
            Assert.Equal("two", values["{{CustomText2}}"]);
        }

        [Fact]
        public void CopiesTheTemplateOverTheDocumentAndLeavesAnotherTypeAsItIs()
        {
            // The template is a .txt file, and Do is expected to copy its text over the document's
            // old content without filling {{Client.Name}}.
            var template = Path.Combine(SystemManager.RootFolderPathForDocumentManager, "Letter.txt");
            var document = Path.Combine(SystemManager.RootFolderPathForDocumentManager, "Client letter.txt");
            File.WriteAllText(template, "Dear {{Client.Name}}");
            File.WriteAllText(document, "old");

            // The client is a new, unsaved Person with only a company name and an office.
            task.Do(new Person { CompanyName = "Acme AB", Office = office }, user, office, new string[0], false, template, document);

            Assert.Equal("Dear {{Client.Name}}", File.ReadAllText(document));
        }

        /// <summary>
        /// Builds an unsaved field with its own definition. Order numbers the placeholder, and
        /// IsFiscalYearBond puts the field in the OwnDefinedYB set.
        /// </summary>
        private static CustomField Field(Person client, bool fiscalYearBound, int? fiscalYearFk, int order, string value, CustomFieldTypeEnum type)
        {
            return new CustomField
            {
                PersonFk = client.Id, FiscalYearFk = fiscalYearFk, Value = value,
                CustomFieldDefinition = new CustomFieldDefinition { IsFiscalYearBond = fiscalYearBound, Order = order, CustomFieldTypeFk = (int) type }
            };
        }
    }
}
