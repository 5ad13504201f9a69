using System;

namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// A fiscal year of a client. An open-ended year ends on DateTime.MaxValue.
    /// </summary>
    public class FiscalYear
    {
        public int Id { get; set; }
        public int ClientFk { get; set; }
        public string Name { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
