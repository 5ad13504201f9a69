using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data.Contexts;

namespace Cyvevia.Bureau.Base.Data.DbFacades.Impl
{
    /// <summary>
    /// Base of the data facades that work on one database context, handed to them at construction.
    /// </summary>
    public class BaseDataFacade
    {
        public BaseDataFacade(ISetupConfigurator configurator, IBureauDbContext context)
        {
            Configurator = configurator;
            Context = context;
        }

        protected ISetupConfigurator Configurator { get; }

        public IBureauDbContext Context { get; }

        public void Save()
        {
            Context.SaveChanges();
        }
    }
}
