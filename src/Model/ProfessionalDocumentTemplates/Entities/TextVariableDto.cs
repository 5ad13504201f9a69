/*
 * Carries the values that fill text variables in a document: company, stakeholder and employee
 * objects, dates as objects, and the same dates as preformatted strings. Most dates come both as a
 * default-language string and as an English string. Every member is a plain settable property, and
 * no formatting or validation happens here.
 */
namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Model.ProfessionalDocumentTemplates.Entities
{
    public class TextVariableDto
    {
        public CompanyDto Company { get; set; }

        public StakeholderDto Stakeholder { get; set; }

        public ActorDto Employee { get; set; }

        public DateObjectDto TodaysDate { get; set; }

        public DateObjectDto BalanceDateEnd { get; set; }

        public DateObjectDto BalanceDateStart { get; set; }

        /// <summary>
        /// Stored as ready-made text; nothing here derives it from Employee.
        /// </summary>
        public string EmployeeInitials { get; set; }

        public string TodaysDateFormatted { get; set; }

        public string TodaysDateFormattedEnglish { get; set; }

        /// <summary>
        /// Held as preset text alongside BalanceDateStart and BalanceDateEnd; the class does not
        /// compute it from those dates.
        /// </summary>
        public string BalancePeriod { get; set; }

        public string BalancePeriodEnglish { get; set; }

        public string BalanceDateEndFormatted { get; set; }

        public string BalanceDateEndFormattedEnglish { get; set; }

        public string BalanceDateStartFormatted { get; set; }

        public string BalanceDateStartFormattedEnglish { get; set; }

        public string CurrencyCode { get; set; }

        public string OnAcctMonth { get; set; }

        public string VatRate { get; set; }
    }
}
