using System;

namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// A planned activity, for a client or not.
    /// </summary>
    public class Activity
    {
        public int Id { get; set; }
        public int? ClientFk { get; set; }
        public DateTime StartDate { get; set; }
        public string Subject { get; set; }
        public string Text { get; set; }
    }
}
