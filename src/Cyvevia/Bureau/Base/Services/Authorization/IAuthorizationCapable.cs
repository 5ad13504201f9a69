using System.Collections.Generic;

namespace Cyvevia.Bureau.Base.Services.Authorization
{
    /// <summary>
    /// A module that offers rights.
    /// </summary>
    public interface IAuthorizationCapable
    {
        List<IAuthorizationObject> GetAuthorizations();
    }
}
