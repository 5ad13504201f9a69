using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure
{
    /// <summary>
    /// The administrators (users), on one database context.
    /// </summary>
    public interface IAdminDataFacade
    {
        IBureauDbContext Context { get; }

        IDocumentDataFacade DocumentDataFacade { get; }

        /// <summary>
        /// The administrator's Person, with its office when includeOffice is set.
        /// </summary>
        Person GetAdminById(int adminId, bool includeOffice);
    }
}
