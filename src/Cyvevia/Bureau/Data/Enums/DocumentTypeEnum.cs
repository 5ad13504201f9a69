namespace Cyvevia.Bureau.Data.Enums
{
    /// <summary>
    /// The kinds of document the Torrorix document program creates.
    /// </summary>
    public enum DocumentTypeEnum
    {
        WordSE,
        WordEFU
    }
}
