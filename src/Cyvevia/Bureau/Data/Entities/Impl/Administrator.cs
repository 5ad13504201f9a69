using System.Collections.Generic;

namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// A user of the program. Its id is the id of the user's Person.
    /// </summary>
    public class Administrator
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Signature { get; set; }
        public ICollection<Document> CheckedOutDocuments { get; set; } = new HashSet<Document>();

        public string AdministratorFullNameNoSignature
        {
            get { return $"{FirstName} {LastName}".Trim(); }
        }
    }
}
