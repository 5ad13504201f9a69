/*
 * Reads administrator rows and hands out the document data facade. That facade is resolved from
 * the configurator the first time it is asked for, and the same instance is kept for the lifetime
 * of this object.
 */
using System.Data.Entity;
using System.Linq;
using Cyvevia.Bureau.Base.Data.DbFacades.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Entities.Impl;

namespace Cyvevia.Bureau.Data.Services.DbFacades.Infrastructure.Impl
{
    public class AdminDataFacade : BaseDataFacade, IAdminDataFacade
    {
        private IDocumentDataFacade documentDataFacade;

        public AdminDataFacade(ISetupConfigurator configurator, IBureauDbContext context) : base(configurator, context)
        {
        }

        /// <summary>
        /// Resolved on first use: its implementation belongs to the document module.
        /// </summary>
        public IDocumentDataFacade DocumentDataFacade
        {
            // The first call resolves and stores the facade; later calls return the stored
            // instance.
            get { return documentDataFacade ?? (documentDataFacade = Configurator.Resolve<IDocumentDataFacade>()); }
        }

        public Person GetAdminById(int adminId, bool includeOffice)
        {
            // Office is included only on request. The query runs on People, so any person id
            // returns its row, and an unknown id returns null.
            var people = includeOffice ? Context.People.Include(x => x.Office) : Context.People;
            return people.SingleOrDefault(x => x.Id == adminId);
        }
    }
}
