/*
 * Reads people by id and checks whether a user may work on a client. Both run on the facade's own
 * Context.
 */
using System.Linq;
using Cyvevia.Bureau.Base.Data.DbFacades.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure.Impl
{
    public class ClientDataFacade : BaseDataFacade, IClientDataFacade
    {
        public ClientDataFacade(ISetupConfigurator configurator, IBureauDbContext context) : base(configurator, context)
        {
        }

        public Person GetPersonById(int id)
        {
            // Returns null when no person has this id.
            return Context.People.SingleOrDefault(x => x.Id == id);
        }

        public bool CheckIfClientExists(int clientId, int loggedInUserId)
        {
            // True only if the row exists and the user is its administrator or its manager. Client
            // 5 managed by user 7 gives true for user 7; a client with neither key set gives
            // false.
            return Context.Clients.Any(x => x.Id == clientId && (x.AdministratorFk == loggedInUserId || x.ManagerFk == loggedInUserId));
        }
    }
}
