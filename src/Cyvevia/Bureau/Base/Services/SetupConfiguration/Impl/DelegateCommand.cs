using System;
using System.Windows.Input;

namespace Cyvevia.Bureau.Base.Services.SetupConfiguration.Impl
{
    /// <summary>
    /// A command that runs a delegate with the command parameter; WPF asks CanExecute again whenever
    /// it re-evaluates its commands.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter is T ? (T) parameter : default(T));
        }

        public void Execute(object parameter)
        {
            execute(parameter is T ? (T) parameter : default(T));
        }
    }
}
