using Cyvevia.Bureau.Base.Enums;

namespace Cyvevia.Bureau.Base.Services.Authorization
{
    /// <summary>
    /// One right a module offers for assignment to administrators; Key is what stored grants match on.
    /// </summary>
    public interface IAuthorizationObject
    {
        string ModuleName { get; }

        AuthorizationGroupsEnum GroupName { get; set; }

        string Name { get; set; }

        string Description { get; set; }

        string Key { get; set; }
    }
}
