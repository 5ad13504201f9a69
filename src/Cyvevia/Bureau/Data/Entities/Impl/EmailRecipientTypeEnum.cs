/*
 * The recipient fields of a mail. With no values given, To is 0, Cc 1 and Bcc 2.
 */
namespace Cyvevia.Bureau.Data.Entities.Impl
{
    public enum EmailRecipientTypeEnum
    {
        To,
        Cc,
        Bcc
    }
}
