/*
 * Creates rights for modules. Each call returns a new AuthorizationObject holding only the module
 * name, which the caller fills with group, name, description and key.
 */
using Cyvevia.Bureau.Base.Enums;

namespace Cyvevia.Bureau.Base.Services.Authorization
{
    public static class AuthorizationUtil
    {
        /// <summary>
        /// A new, empty right of the module.
        /// </summary>
        public static IAuthorizationObject GetAuthorizationObject(string moduleName)
        {
            return new AuthorizationObject(moduleName);
        }

        /// <summary>
        /// Private, so callers see it only as IAuthorizationObject; ModuleName is fixed at
        /// construction.
        /// </summary>
        private class AuthorizationObject : IAuthorizationObject
        {
            public AuthorizationObject(string moduleName)
            {
                ModuleName = moduleName;
            }

            public string ModuleName { get; }

            public AuthorizationGroupsEnum GroupName { get; set; }

            public string Name { get; set; }

            public string Description { get; set; }

            public string Key { get; set; }
        }
    }
}
