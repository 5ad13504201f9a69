namespace Cyvevia.Bureau.Data.Enums
{
    /// <summary>
    /// The values of Address.AddressTypeFk.
    /// </summary>
    public enum AddressTypeEnum
    {
        Post = 1,
        Visit = 2,
        Invoice = 3
    }
}
