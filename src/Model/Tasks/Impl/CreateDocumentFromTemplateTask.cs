/*
 * Fills a copy of a document template with data about a client, a user and an office, then opens
 * the result. Placeholder/value pairs come from three static maps of getter lambdas, from numbered
 * aliases built out of a person's custom fields, and from a list of free texts. Custom fields are
 * split into those not bound to a fiscal year and those bound to the client's selected fiscal
 * year. Do copies the template and passes the pairs to a field replacer. The file system and
 * replacer are resolved once in the constructor and reused on every call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyvevia.Bureau.Base;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Enums;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Module;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.Tasks.Impl
{
    public class CreateDocumentFromTemplateTask : ICreateDocumentFromTemplateTask
    {
        /// <summary>
        /// Both collaborators are resolved from the configurator when the task is built, so they
        /// must already be registered by then; the configurator itself is also kept because
        /// GetFieldValues passes it to the fiscal-year lookup.
        /// </summary>
        public CreateDocumentFromTemplateTask(ISetupConfigurator configurator, IAppServices appServices)
        {
            this.configurator = configurator;
            this.appServices = appServices;
            fieldReplacer = configurator.Resolve<IOfficeDocumentFieldsReplacer>();
            fileSystem = configurator.Resolve<IFileSystem>();
        }

        /// <summary>
        /// GetFieldValues returns a deferred sequence, so the person and office getters only run
        /// when ReplaceFields enumerates it, which is after the copy. The fiscal-year lookup is an
        /// argument expression and runs at step 1. The document is opened only when ReplaceFields
        /// returns true; otherwise the filled (or partly filled) copy is simply left at
        /// documentPath.
        /// </summary>
        public void Do(Person client, Person user, Office company, IList<string> customText, bool customExtended, string templatePath, string documentPath)
        {
            // 1. prepare the values of the fields
            IEnumerable<KeyValuePair<string, string>> fieldValues = GetFieldValues(client, user, company, customText);

            // 2. copy the template to the destination
            fileSystem.CopyAndOverWrite(templatePath, documentPath);

            // 3. fill the values in the new created document
            if (fieldReplacer.ReplaceFields(documentPath, customExtended, fieldValues))
            {
                // 4. open the filled document
                fieldReplacer.OpenDocument(documentPath);
            }
        }

        /// <summary>
        /// Pairs come in a fixed order: client map, client own-defined fields, user map, user
        /// own-defined fields, company map, custom texts, then client year-bound fields. Year-bound
        /// aliases are produced only for the client, for the fiscal year appServices selects for
        /// that client. The result is a flat sequence rather than a dictionary, and each
        /// enumeration re-runs all getters.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> GetFieldValues(Person client, Person user, Office company, IList<string> customText)
        {
            return
                ProcessFieldMap(ClientFieldMap, client)
                .Concat(ProcessOwnDefinedFields(client, "Client"))
                .Concat(ProcessFieldMap(UserFieldMap, user))
                .Concat(ProcessOwnDefinedFields(user, "User"))
                .Concat(ProcessFieldMap(CompanyFieldMap, company))
                .Concat(ProcessCustomTextFields(customText))
                .Concat(ProcessOwnDefinedYearBoundFields(client, "Client", appServices.GetSelectedClientFiscalYear(client, configurator)));

        }

        /// <summary>
        /// Yields one pair per map entry in the dictionary's enumeration order, calling the getter
        /// on the entity only when that pair is requested.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> ProcessFieldMap<T>(Dictionary<string, Func<T, string>> fieldMap, T entity)
        {
            foreach (var fieldMapping in fieldMap)
            {
                yield return new KeyValuePair<string, string>(fieldMapping.Key, fieldMapping.Value(entity));
            }
        }

        // The aliases we're using for person data are limited in The following ways:
        //
        //   1. 99 (OwnDefinedFieldMaxCount) own defined fields per entity type (Client, User, ...)
        //   2. 99 (OwnDefinedYearEndFieldMaxCount) own defined year end fields per entity type, per FiscalYear
        //
        // but 
        //
        //   3. There may be an unlimited number of different FiscalYears
        //
        // Thus, we can generate an unlimited number of aliases, but only 99 (or less) aliases for the same
        // entity type and fiscal year (Client, FY1998), (Client, FY1999), (User, FY1998), ...
        //
        //
        // This method generates aliases for the fields that are not bound to a fiscal year
        private static IEnumerable<KeyValuePair<string, string>> ProcessOwnDefinedFields(Person person, string personType)
        {
            // ToList fixes the count so the padding loop below knows where to start; ordering by
            // the definition's Order decides which field gets which alias number.
            var ownDefinedFields = person.CustomFields
                .Where(x => !x.CustomFieldDefinition.IsFiscalYearBond)
                .OrderBy(x => x.CustomFieldDefinition.Order)
                .ToList();
            int i = 0;
            // Example with three non-year-bound fields and personType "Client": values go to
            // {{Client.OwnDefined1}} to {{Client.OwnDefined3}}. Numbering uses the year-bound
            // offset constant, which is also 1.
            for (i = 0; i < ownDefinedFields.Count; ++i)
            {
                yield return new KeyValuePair<string, string>(
                    String.Format(OwnDefinedFieldTemplate, personType, i + OwnDefinedYearBoundFieldOffset),
                    GetCustomFieldValue(ownDefinedFields[i]));
            }

            // Continuing the example, i runs from 3 to 98 and yields {{Client.OwnDefined4}} to
            // {{Client.OwnDefined99}} with null values, 99 pairs in total. With more than 99
            // fields the first loop emits them all and this loop yields nothing.
            for (; i < OwnDefinedFieldMaxCount; ++i)
            {
                yield return new KeyValuePair<string, string>(String.Format(OwnDefinedFieldTemplate, personType, i + OwnDefinedYearBoundFieldOffset), null);
            }
        }



        // This method generates aliases for the year end bound fields for a specific year.

        private static IEnumerable<KeyValuePair<string, string>> ProcessOwnDefinedYearBoundFields(Person person, string personType, int? fiscalYearFk)
        {
            // When fiscalYearFk is null, only fields whose FiscalYearFk also compares equal to
            // null can match, so fields tied to a concrete year are excluded.
            var ownDefinedYearBoundFields = person.CustomFields
                .Where(x => x.CustomFieldDefinition.IsFiscalYearBond && x.FiscalYearFk == fiscalYearFk)
                .OrderBy(x => x.CustomFieldDefinition.Order)
                .ToList();

            int i= 0;
            // Aliases follow OwnDefinedYearBoundFieldTemplate, e.g. the second field by Order
            // becomes {{Client.OwnDefinedYB2}}.
            for (i = 0; i < ownDefinedYearBoundFields.Count; ++i)
            {
                yield return new KeyValuePair<string, string>(
                    String.Format(OwnDefinedYearBoundFieldTemplate, personType, i + OwnDefinedYearBoundFieldOffset),
                    GetCustomFieldValue(ownDefinedYearBoundFields[i]));
            }
            // we need to return nulls in order to clean up unused [[client.ownDefinedYB1]], etc. aliases
            for (; i < OwnDefinedYearBoundFieldMaxCount; ++i)
            {
                yield return new KeyValuePair<string, string>(String.Format(OwnDefinedYearBoundFieldTemplate, personType, i + OwnDefinedYearBoundFieldOffset), null);
            }
        }

        /// <summary>
        /// Numbering is 1-based and there is no padding: a list of two texts yields exactly the
        /// CustomText1 and CustomText2 pairs, and an empty list yields nothing.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> ProcessCustomTextFields(IList<string> textValues)
        {
            for (var i = 0; i < textValues.Count; ++i)
            {
                // The placeholders are {{CustomText1}}, {{CustomText2}}, ...
                yield return new KeyValuePair<string, string>("{{CustomText" + (i + 1) + "}}", textValues[i]);
            }
        }

        private static string GetPostAddressValue(Person person, Func<Address, string> valueGetter)
        {
            return GetAddressValue(person, AddressTypeEnum.Post, valueGetter);
        }

        private static string GetVisitAddressValue(Person person, Func<Address, string> valueGetter)
        {
            return GetAddressValue(person, AddressTypeEnum.Visit, valueGetter);
        }

        private static string GetInvoiceAddressValue(Person person, Func<Address, string> valueGetter)
        {
            return GetAddressValue(person, AddressTypeEnum.Invoice, valueGetter);
        }

        /// <summary>
        /// Takes the first address whose AddressTypeFk equals the enum's integer value. The result
        /// is null when the person has no address collection, has no address of that type, or the
        /// getter itself returns null.
        /// </summary>
        private static string GetAddressValue(Person person, AddressTypeEnum addressType, Func<Address, string> valueGetter)
        {
            string value = null;
            if (person.Addresses != null)
            {
                var address = person.Addresses.FirstOrDefault(x => x.AddressTypeFk == (int)addressType);
                if (address != null)
                {
                    value = valueGetter(address);
                }
            }
            return value;
        }

        /// <summary>
        /// Delegates to the Office overload when the person has an office; a person without one
        /// yields null.
        /// </summary>
        private static string GetBureauInformationValue(Person person, Func<BureauInformation, string> valueGetter)
        {
            string value = null;
            if (person.Office != null)
            {
                return GetBureauInformationValue(person.Office, valueGetter);
            }
            return value;
        }
        /// <summary>
        /// Returns null when the office has no BureauInformation; otherwise it returns whatever the
        /// getter reads from it.
        /// </summary>
        private static string GetBureauInformationValue(Office office, Func<BureauInformation, string> valueGetter)
        {
            string value = null;
            if (office.BureauInformation != null)
            {
                var info = office.BureauInformation;
                if (info != null)
                {
                    value = valueGetter(info);
                }
            }
            return value;
        }

        /// <summary>
        /// Only fields whose definition type is Date and whose value is non-blank and parses
        /// exactly as yyyyMMdd in the invariant culture are reformatted. ToShortDateString then
        /// uses the current thread culture's short date pattern. Any other value, including null,
        /// blank or unparsable text, is returned unchanged.
        /// </summary>
        private static string GetCustomFieldValue(CustomField customField)
        {
            DateTime result;
            if ((int)CustomFieldTypeEnum.Date == customField.CustomFieldDefinition.CustomFieldTypeFk &&
                !string.IsNullOrWhiteSpace(customField.Value) &&
                DateTime.TryParseExact(customField.Value, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                return result.ToShortDateString();
            }

            return customField.Value;
        }

        /// <summary>
        /// Keys are the literal placeholders searched for in the document. Getters using ?. yield
        /// null when the related entity is missing. The Recipient entries repeat client data under
        /// a second set of names, and Recipient.Attention always maps to null.
        /// </summary>
        private static readonly Dictionary<string, Func<Person, string>> ClientFieldMap = new Dictionary<string, Func<Person, string>>
        {
            {"{{Client.AccClass}}", x => x.AccountingClass?.Name},
            {"{{Client.AccType}}", x => x.AccountingType?.Name},
            {"{{Client.Category}}", x => x.CategoryType.Name},
            {"{{Client.CellPhone}}", x => x.Phone3},
            {"{{Client.ClientNo}}", x => x.ClientNumber},
            {"{{Client.ClientResponsible}}", x => x.Administrator?.AdministratorFullNameNoSignature},
            {"{{Client.CompanyName}}", x => x.CompanyName},
            {"{{Client.CompanyType}}", x => x.PersonType.Name},
            {"{{Client.ContactPerson}}", x => x.ContactPersonFirstName},
            {"{{Client.InvoiceAddress1}}", x => GetInvoiceAddressValue(x, addr => addr.Address1)},
            {"{{Client.InvoiceAddress2}}", x => GetInvoiceAddressValue(x, addr => addr.Address2)},
            {"{{Client.InvoiceCity}}", x => GetInvoiceAddressValue(x, addr => addr.City)},
            {"{{Client.InvoiceCountry}}", x => GetInvoiceAddressValue(x, addr => addr.Country)},
            {"{{Client.InvoiceMail}}", x => x.EmailInvoice},
            {"{{Client.InvoicePostNo}}", x => GetInvoiceAddressValue(x, addr => addr.PostalCode)},
            {"{{Client.Mail1}}", x => x.Email},
            {"{{Client.Mail2}}", x => x.Email2},
            {"{{Client.MgmtResponsible}}", x => x.Manager?.AdministratorFullNameNoSignature},
            {"{{Client.Name}}", x => x.ClientFullNameNoClientNumber},
            {"{{Client.Office}}", x => x.Office.Name},
            {"{{Client.ParentClient}}", x => x.ParentClient?.ClientFullNameNoClientNumber},
            {"{{Client.Phone1}}", x => x.Phone1},
            {"{{Client.Phone2}}", x => x.Phone2},
            {"{{Client.Pnumber}}", x => x.CVRPNumber},
            {"{{Client.PostAddress1}}", x => GetPostAddressValue(x, addr => addr.Address1)},
            {"{{Client.PostAddress2}}", x => GetPostAddressValue(x, addr => addr.Address2)},
            {"{{Client.PostCity}}", x => GetPostAddressValue(x, addr => addr.City)},
            {"{{Client.PostCountry}}", x => GetPostAddressValue(x, addr => addr.Country)},
            {"{{Client.PostPostNo}}", x => GetPostAddressValue(x, addr => addr.PostalCode)},
            {"{{Client.SSN}}", x => x.Ssn},
            {"{{Client.VisitAddress1}}", x => GetVisitAddressValue(x, addr => addr.Address1)},
            {"{{Client.VisitAddress2}}", x => GetVisitAddressValue(x, addr => addr.Address2)},
            {"{{Client.VisitCity}}", x => GetVisitAddressValue(x, addr => addr.City)},
            {"{{Client.VisitCountry}}", x => GetVisitAddressValue(x, addr => addr.Country)},
            {"{{Client.VisitPostNo}}", x => GetVisitAddressValue(x, addr => addr.PostalCode)},
            {"{{Client.WWW}}", x => x.Url},
            {"{{Client.Year}}", x => x.FiscalYearType?.Name},
            {"{{Recipient.CompanyName}}", x => x.CompanyName},
            {"{{Recipient.Name}}", x => x.ClientFullNameNoClientNumber},
            {"{{Recipient.SSN}}", x => x.Ssn},
            {"{{Recipient.Attention}}", x => null},
            {"{{Recipient.ContactPerson}}", x => x.ContactPersonFirstName},
            {"{{Recipient.PostAddress1}}", x => GetPostAddressValue(x, addr => addr.Address1)},
            {"{{Recipient.PostAddress2}}", x => GetPostAddressValue(x, addr => addr.Address2)},
            {"{{Recipient.PostPostNo}}", x => GetPostAddressValue(x, addr => addr.PostalCode)},
            {"{{Recipient.PostCity}}", x => GetPostAddressValue(x, addr => addr.City)},
        };

        /// <summary>
        /// The User.Office entries read the user's own office's BureauInformation through the
        /// Person overload, so a user with no office or no bureau information gets null there.
        /// </summary>
        private static readonly Dictionary<string, Func<Person, string>> UserFieldMap = new Dictionary<string, Func<Person, string>>
        {
            {"{{User.AccountantTitle}}", x => x.AuditorTypes?.Name},
            {"{{User.CellPhone}}", x => x.Phone3},
            {"{{User.FirstName}}", x => x.FirstName},
            {"{{User.LastName}}", x => x.LastName},
            {"{{User.Mail1}}", x => x.Email},
            {"{{User.Mail2}}", x => x.Email2},
            {"{{User.Office.PostAddress1}}", x => GetBureauInformationValue(x, info => info.Address)},
            {"{{User.Office.PostCity}}", x => GetBureauInformationValue(x, info => info.City)},
            {"{{User.Office.PostPostNo}}", x => GetBureauInformationValue(x, info => info.PostalCode)},
            {"{{User.Phone1}}", x => x.Phone1},
            {"{{User.Phone2}}", x => x.Phone2},
            {"{{User.PostAddress1}}", x => GetPostAddressValue(x, addr => addr.Address1)},
            {"{{User.PostAddress2}}", x => GetPostAddressValue(x, addr => addr.Address2)},
            {"{{User.PostCity}}", x => GetPostAddressValue(x, addr => addr.City)},
            {"{{User.PostCountry}}", x => GetPostAddressValue(x, addr => addr.Country)},
            {"{{User.PostPostNo}}", x => GetPostAddressValue(x, addr => addr.PostalCode)},
            {"{{User.VisitAddress1}}", x => GetVisitAddressValue(x, addr => addr.Address1)},
            {"{{User.VisitAddress2}}", x => GetVisitAddressValue(x, addr => addr.Address2)},
            {"{{User.VisitCity}}", x => GetVisitAddressValue(x, addr => addr.City)},
            {"{{User.VisitCountry}}", x => GetVisitAddressValue(x, addr => addr.Country)},
            {"{{User.VisitPostNo}}", x => GetVisitAddressValue(x, addr => addr.PostalCode)},
            {"{{User.WWW}}", x => x.Url},
        };

        /// <summary>
        /// Every entry except Name reads from the passed office's BureauInformation and is null
        /// when that information is absent.
        /// </summary>
        private static readonly Dictionary<string, Func<Office, string>> CompanyFieldMap = new Dictionary<string, Func<Office, string>>
        {
            {"{{Company.Address}}", x => GetBureauInformationValue(x, info => info.Address)},
            {"{{Company.City}}", x => GetBureauInformationValue(x, info => info.City)},
            {"{{Company.Mail}}", x => GetBureauInformationValue(x, info => info.Email)},
            {"{{Company.Name}}", x => x.Name},
            {"{{Company.Phone}}", x => GetBureauInformationValue(x, info => info.Telephone)},
            {"{{Company.PostNo}}", x => GetBureauInformationValue(x, info => info.PostalCode)},
            {"{{Company.SSN}}", x => GetBureauInformationValue(x, info => info.Ssn)},
        };

        /// <summary>
        /// Upper bound used only for null padding; it does not cap how many real fields are
        /// emitted.
        /// </summary>
        private const int OwnDefinedFieldMaxCount = 99;
        /// <summary>
        /// In string.Format, "{{{{" and "}}}}" each collapse to a double brace, so personType
        /// "Client" and number 5 give {{Client.OwnDefined5}}.
        /// </summary>
        private const string OwnDefinedFieldTemplate = "{{{{{0}.OwnDefined{1}}}}}";
        /// <summary>
        /// Added to the zero-based loop index in both own-defined generators, making alias numbers
        /// start at 1.
        /// </summary>
        private const int OwnDefinedYearBoundFieldOffset = 1;
        /// <summary>
        /// Padding bound for year-bound aliases, counted separately per call, so one person type
        /// and fiscal year get up to 99 padded names.
        /// </summary>
        private const int OwnDefinedYearBoundFieldMaxCount = 99;
        /// <summary>
        /// Same escaping as the template above, with the YB suffix: "User" and 1 give
        /// {{User.OwnDefinedYB1}}.
        /// </summary>
        private const string OwnDefinedYearBoundFieldTemplate = "{{{{{0}.OwnDefinedYB{1}}}}}";
        private readonly IOfficeDocumentFieldsReplacer fieldReplacer;
        private readonly IFileSystem fileSystem;
        private readonly ISetupConfigurator configurator;
        private readonly IAppServices appServices;
    }
}
