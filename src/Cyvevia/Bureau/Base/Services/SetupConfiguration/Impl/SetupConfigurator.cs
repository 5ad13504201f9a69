/*
 * Wraps the given Unity container. Resolve calls go straight to it, while the Create methods build
 * bound properties, getters, collections and delegate commands for view models.
 */
using System;
using System.Windows.Input;
using Unity;

namespace Cyvevia.Bureau.Base.Services.SetupConfiguration.Impl
{
    /// <summary>
    /// The configurator over the Unity container that resolves it. Resolve also builds concrete classes
    /// that are not registered, such as views.
    /// </summary>
    public class SetupConfigurator : ISetupConfigurator
    {
        public SetupConfigurator(IUnityContainer container)
        {
            Container = container;
        }

        public IUnityContainer Container { get; }

        public T Resolve<T>()
        {
            return Container.Resolve<T>();
        }

        public T Resolve<T>(string name)
        {
            return Container.Resolve<T>(name);
        }

        public IBoundProperty<T> Create<T>()
        {
            // Starts at default(T): null for reference types, 0 for numbers.
            return new BoundProperty<T>(default(T));
        }

        public IBoundProperty<T> Create<T>(T initialValue)
        {
            return new BoundProperty<T>(initialValue);
        }

        public IBoundGetter<T> Create<T>(Func<T> getter)
        {
            return new BoundGetter<T>(getter);
        }

        public IBoundProperty<T> CreateFromContainer<T>()
        {
            // The container is asked only once, at creation; later sets replace the value without
            // touching the container.
            return new BoundProperty<T>(Resolve<T>());
        }

        public IBoundCollection<T> CreateCollection<T>()
        {
            return new BoundCollection<T>();
        }

        public ICommand CreateCommand(Action execute)
        {
            // Parameterless actions are wrapped as DelegateCommand<object>, which ignores the
            // command parameter; with no canExecute the command is always enabled.
            return new DelegateCommand<object>(x => execute());
        }

        public ICommand CreateCommand(Action execute, Func<bool> canExecute)
        {
            // canExecute is called again on every requery.
            return new DelegateCommand<object>(x => execute(), x => canExecute());
        }

        public ICommand CreateCommand<T>(Action<T> execute)
        {
            return new DelegateCommand<T>(execute);
        }

        public ICommand CreateCommand<T>(Action<T> execute, Func<T, bool> canExecute)
        {
            return new DelegateCommand<T>(execute, canExecute);
        }
    }
}
