using System.IO;
using Cyvevia.Bureau.Base;
using Cyvevia.Bureau.Base.Services.ApplicationServices;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Contexts.InMemory;
using Cyvevia.Bureau.Data.Services;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Module;
using Unity;
using Xunit;

// The tests share the one in-memory store and SystemManager's settings.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Tests
{
    /// <summary>
    /// What each test starts from: an empty database, a new temporary document root and a container
    /// decorated the way the start decorates it.
    /// </summary>
    public static class TestSetup
    {
        public static IUnityContainer Start()
        {
            InMemoryStore.Reset();
            SystemManager.RootFolderPathForDocumentManager = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            SystemManager.ParentDocumentFolderName = "Archive";
            var container = new UnityContainer();
            UnityForBureauBase.Mgr.Decorate(container);
            UnityForData.Mgr.Decorate(container);
            UnityForDocumentManager.Mgr.Decorate(container);
            container.RegisterType<IBureauDbContext, InMemoryBureauDbContext>();
            return container;
        }

        /// <summary>
        /// Registers the application services of the given logged-in user, with no rights, as the start
        /// registers them from its settings.
        /// </summary>
        public static void LogIn(IUnityContainer container, int userId)
        {
            container.RegisterInstance<IAppServices>(new ApplicationServices(container.Resolve<ISetupConfigurator>(), userId, new string[0]));
        }

        /// <summary>
        /// Saves the entity (giving it its id) and returns it.
        /// </summary>
        public static T Save<T>(T entity) where T : class
        {
            using (var context = new InMemoryBureauDbContext())
            {
                context.Set<T>().Add(entity);
                context.SaveChanges();
            }

            return entity;
        }
    }
}
