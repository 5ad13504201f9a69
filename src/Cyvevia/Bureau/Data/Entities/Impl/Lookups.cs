/*
 * Six lookup entities of identical shape, Id and Name. Person holds a nullable foreign key and a
 * navigation property for each, so a client may have none of them set.
 */
namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// The named classifications a client refers to.
    /// </summary>
    public class AccountingClass
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class AccountingType
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class CategoryType
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class PersonType
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Referenced from Person.FiscalYearTypeFk, not from FiscalYear, which has no type key.
    /// </summary>
    public class FiscalYearType
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class AuditorType
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
