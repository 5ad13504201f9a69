namespace Cyvevia.Bureau.Base.Enums
{
    /// <summary>
    /// The groups the rights of the modules are shown in.
    /// </summary>
    public enum AuthorizationGroupsEnum
    {
        Administration,
        Documents
    }
}
