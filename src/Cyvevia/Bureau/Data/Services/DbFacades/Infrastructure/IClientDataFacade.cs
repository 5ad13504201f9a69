using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure
{
    /// <summary>
    /// The bureau's clients and other people.
    /// </summary>
    public interface IClientDataFacade
    {
        Person GetPersonById(int id);

        /// <summary>
        /// Whether the client exists and the user is its administrator or manager.
        /// </summary>
        bool CheckIfClientExists(int clientId, int loggedInUserId);
    }
}
