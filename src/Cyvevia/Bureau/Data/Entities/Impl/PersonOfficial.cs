namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// Links a client to one of its officials; IsContactPerson marks the client's contact persons.
    /// </summary>
    public class PersonOfficial
    {
        public int Id { get; set; }
        public int PersonFk { get; set; }
        public int OfficialFk { get; set; }
        public Person Official { get; set; }
        public bool IsContactPerson { get; set; }
    }
}
