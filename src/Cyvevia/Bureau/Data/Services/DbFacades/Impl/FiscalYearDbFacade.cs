/*
 * Implements IFiscalYearDbFacade with no members of its own; it only hands the configurator and
 * context to BaseDataFacade.
 */
using Cyvevia.Bureau.Base.Data.DbFacades.Impl;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Contexts;

namespace Cyvevia.Bureau.Data.Services.DbFacades.Impl
{
    public class FiscalYearDbFacade : BaseDataFacade, IFiscalYearDbFacade
    {
        public FiscalYearDbFacade(ISetupConfigurator configurator, IBureauDbContext context) : base(configurator, context)
        {
        }
    }
}
