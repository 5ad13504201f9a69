using System;
using System.Windows.Input;
using Cyvevia.Bureau.Base.Services.SetupConfiguration.Impl;
using Unity;

namespace Cyvevia.Bureau.Base.Services.SetupConfiguration
{
    /// <summary>
    /// What view models, tasks and facades are built with: the container, and the bound properties and
    /// commands they expose to their views.
    /// </summary>
    public interface ISetupConfigurator
    {
        IUnityContainer Container { get; }

        T Resolve<T>();

        T Resolve<T>(string name);

        IBoundProperty<T> Create<T>();

        IBoundProperty<T> Create<T>(T initialValue);

        IBoundGetter<T> Create<T>(Func<T> getter);

        IBoundProperty<T> CreateFromContainer<T>();

        IBoundCollection<T> CreateCollection<T>();

        ICommand CreateCommand(Action execute);

        ICommand CreateCommand(Action execute, Func<bool> canExecute);

        ICommand CreateCommand<T>(Action<T> execute);

        ICommand CreateCommand<T>(Action<T> execute, Func<T, bool> canExecute);
    }
}
