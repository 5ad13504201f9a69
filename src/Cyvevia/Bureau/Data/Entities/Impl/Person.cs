/*
 * A person's stored data: contact fields, nullable foreign keys each paired with a navigation
 * property, and collections of related rows that start empty. Two computed name properties pick
 * between the personal name and CompanyName in opposite order. PersonFullNameWithCompanyFallback
 * prefers the personal name. ClientFullNameNoClientNumber prefers the company name.
 */
using System.Collections.Generic;

namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// A person or company: a client of the bureau, one of its officials or a user.
    /// </summary>
    public class Person
    {
        public int Id { get; set; }
        public string ClientNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string ContactPersonFirstName { get; set; }
        public string Ssn { get; set; }
        public string CVRPNumber { get; set; }
        public string Email { get; set; }
        public string Email2 { get; set; }
        public string EmailInvoice { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Phone3 { get; set; }
        public string Url { get; set; }
        public int? FolderTemplateFk { get; set; }
        public int? OfficeFk { get; set; }
        public Office Office { get; set; }
        /// <summary>
        /// Administrator and Manager are two separate keys to the same Administrator type.
        /// ClientDataFacade.CheckIfClientExists grants access when the user matches either one.
        /// </summary>
        public int? AdministratorFk { get; set; }
        public Administrator Administrator { get; set; }
        public int? ManagerFk { get; set; }
        public Administrator Manager { get; set; }
        /// <summary>
        /// Self-reference: a client may sit under another Person row as its parent; null means it
        /// has none.
        /// </summary>
        public int? ParentClientFk { get; set; }
        public Person ParentClient { get; set; }
        public int? AccountingClassFk { get; set; }
        public AccountingClass AccountingClass { get; set; }
        public int? AccountingTypeFk { get; set; }
        public AccountingType AccountingType { get; set; }
        public int? CategoryTypeFk { get; set; }
        public CategoryType CategoryType { get; set; }
        public int? PersonTypeFk { get; set; }
        public PersonType PersonType { get; set; }
        public int? FiscalYearTypeFk { get; set; }
        public FiscalYearType FiscalYearType { get; set; }
        public int? AuditorTypeFk { get; set; }
        public AuditorType AuditorTypes { get; set; }
        /// <summary>
        /// These collections start as empty HashSets, so code may enumerate them before they are
        /// loaded, but it then sees no rows rather than an error.
        /// </summary>
        public ICollection<DocumentNode> DocumentNodes { get; set; } = new HashSet<DocumentNode>();
        public ICollection<FiscalYear> FiscalYears { get; set; } = new HashSet<FiscalYear>();
        public ICollection<CustomField> CustomFields { get; set; } = new HashSet<CustomField>();
        public ICollection<Address> Addresses { get; set; } = new HashSet<Address>();
        public ICollection<PersonOfficial> Officials { get; set; } = new HashSet<PersonOfficial>();

        /// <summary>
        /// "First Last", or the company name for a company.
        /// </summary>
        public string PersonFullNameWithCompanyFallback
        {
            get
            {
                // Null parts interpolate as empty text. FirstName "Anna" with LastName null gives
                // "Anna " and trims to "Anna"; both null gives " " and trims to "".
                var name = $"{FirstName} {LastName}".Trim();
                // Falls back to CompanyName only when both name parts are empty, so "Anna" wins
                // over any company name. With no company name, the result is null.
                return name.Length > 0 ? name : CompanyName;
            }
        }

        /// <summary>
        /// The company name of a company client, else "First Last".
        /// </summary>
        public string ClientFullNameNoClientNumber
        {
            // Null and "" both count as no company. CompanyName "Acme" returns "Acme" even when
            // FirstName and LastName are set; otherwise the result is the trimmed "First Last",
            // possibly "".
            get { return string.IsNullOrEmpty(CompanyName) ? $"{FirstName} {LastName}".Trim() : CompanyName; }
        }
    }
}
