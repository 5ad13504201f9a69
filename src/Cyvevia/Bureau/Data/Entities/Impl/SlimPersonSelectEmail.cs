namespace Cyvevia.Bureau.Data.Entities.Impl
{
    /// <summary>
    /// A mail recipient to choose: a person's address and how it is addressed.
    /// </summary>
    public class SlimPersonSelectEmail
    {
        public int Id { get; set; }
        public string Email { get; set; }
        public bool IsContactPerson { get; set; }
        public bool IsSelected { get; set; }
        public EmailRecipientTypeEnum SelectedEmailRecipientTypeEnum { get; set; }
    }
}
