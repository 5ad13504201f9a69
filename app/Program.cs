/*
 * Starts a window for one client, with the client's id taken from the first command-line argument.
 * It fills a Unity container, registers the in-memory database context and application services
 * built from the app settings, and then resolves the folder-tree and document-list view models. It
 * sets both view models up with the client and the user's rights, and links them by events: a tree
 * selection refreshes the list, and the list can ask the tree to refresh. It then lays out the
 * views and runs the WPF application until the window closes.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cyvevia.Bureau.Base;
using Cyvevia.Bureau.Base.Services.ApplicationServices;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data;
using Cyvevia.Bureau.Data.Contexts;
using Cyvevia.Bureau.Data.Contexts.InMemory;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Module;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Module.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels.Impl;
using Cyvevia.Bureau.Modules.DocumentManagerModule.Source.Views;
using Unity;

namespace Cyvevia.Bureau.DocumentManagerApp
{
    /// <summary>
    /// The start: the host's part of the program. It builds the container the way the host
    /// program does and shows the folder tree, the checkout folder setting, the document list
    /// and the checkout panel of the client whose id is its first argument.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            IUnityContainer container = new UnityContainer();
            UnityForBureauBase.Mgr.Decorate(container);
            UnityForData.Mgr.Decorate(container);
            UnityForDocumentManager.Mgr.Decorate(container);
            // Registered after the three Decorate calls, so this mapping takes the place of any
            // earlier one for the interface.
            container.RegisterType<IBureauDbContext, InMemoryBureauDbContext>();
            var settings = ConfigurationManager.AppSettings;
            // int.Parse throws if LoggedInUserId is missing or not a number, and Split throws if
            // AdministratorRights is missing; either ends the program before any window appears.
            var appServices = new ApplicationServices(container.Resolve<ISetupConfigurator>(),
                int.Parse(settings["LoggedInUserId"]), settings["AdministratorRights"].Split(','));
            container.RegisterInstance<IAppServices>(appServices);
            var module = new DocumentManagerModuleServices(container);

            // With no argument this throws IndexOutOfRangeException.
            int clientId = int.Parse(args[0]);
            // The user may administrate documents and edit folders if either of the first two
            // entries GetAuthorizations yields is granted; Any stops at the first granted one.
            bool authorized = module.GetAuthorizations().Take(2).Any(x => appServices.CheckAuthorization(x.Key));
            var tree = container.Resolve<IDocumentFolderTreeViewVM>();
            // The cast throws InvalidCastException if the container maps the interface to another
            // class.
            var list = (DocumentManagerVM) container.Resolve<IDocumentManagerVM>();
            using (var db = container.Resolve<IBureauDbContext>())
            {
                // Single throws if no person, or more than one, has this id; the context is
                // disposed once the client is read.
                list.Client = db.People.Single(x => x.Id == clientId);
            }

            list.UniqueClientIdentifierB.Value = clientId.ToString();
            list.IsAuthorizedToAdministrateDocumentsB.Value = authorized;
            list.IsButtonAttachManyDocsVisibleB.Value = true;
            tree.UniqueClientIdentifierB.Value = clientId.ToString();
            tree.IsAuthorizedToEditDocumentFolders = authorized;
            tree.IsButtonsVisibleB.Value = true;
            // Each tree selection hands its folder path and node to the list before the list
            // refreshes, so Refresh sees the new selection.
            tree.TreeViewNodeIsSelectedChanged += (s, e) =>
            {
                list.FolderNodePathB.Value = e.FolderPath;
                list.DocumentNodeObjectB.Value = e.DocumentNodeObj;
                list.Refresh();
            };
            list.RefreshFolders += (s, e) => tree.Refresh(list.DocumentNodeObjectB.Value);

            // From here on Application.Current is set, which the dialog maker and the wait cursor
            // look up.
            var application = new Application();
            tree.Refresh();
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(300) });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            var side = new DockPanel();
            var settingsView = new ConfigureCheckoutSettingsView { DataContext = container.Resolve<IConfigureCheckoutSettingsVM>() };
            // Docked at the bottom and added first, so the tree, as the last child, fills the rest
            // of the side panel.
            DockPanel.SetDock(settingsView, Dock.Bottom);
            side.Children.Add(settingsView);
            side.Children.Add(new DocumentFolderTreeView { DataContext = tree });
            var listView = new DocumentManagerView { DataContext = list };
            Grid.SetColumn(listView, 1);
            grid.Children.Add(side);
            grid.Children.Add(listView);
            var window = new Window { Title = list.Client.PersonFullNameWithCompanyFallback, Width = 1200, Height = 800, Content = grid };
            // The validation task is discarded, so Loaded returns at once and the window stays
            // responsive.
            window.Loaded += (s, e) => _ = list.DocumentsValidationAsync(clientId);
            // Blocks until the window is closed.
            application.Run(window);
        }
    }
}
