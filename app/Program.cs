using System;
using System.Configuration;
using System.Windows;
using Cyvevia.Bureau.Base;
using Cyvevia.Bureau.Base.Services.ApplicationServices;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Contexts.InMemory;
using Unity;

namespace Cyvevia.Bureau.DocumentManagerApp
{
    /// <summary>
    /// The start: the host's part of the program. It builds the container the way the host
    /// program does and shows the module in one window.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            IUnityContainer container = new UnityContainer();
            UnityForBureauBase.Mgr.Decorate(container);
            UnityForData.Mgr.Decorate(container);
            container.RegisterType<IBureauDbContext, InMemoryBureauDbContext>();
            var settings = ConfigurationManager.AppSettings;
            container.RegisterInstance<IAppServices>(new ApplicationServices(container.Resolve<ISetupConfigurator>(),
                int.Parse(settings["LoggedInUserId"]), settings["AdministratorRights"].Split(',')));

            var window = new Window { Title = "Document manager", Width = 1200, Height = 800 };
            new Application().Run(window);
        }
    }
}
