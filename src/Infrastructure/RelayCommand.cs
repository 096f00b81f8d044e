/*
 * Wraps a parameterless action and an optional guard as a WPF ICommand. Both CanExecute and
 * Execute ignore the command parameter. The guard is re-checked when CommandManager raises
 * RequerySuggested, not when the command itself signals a change.
 */
using System;
using System.Windows.Input;

namespace Eir.Infrastructure
{
    /// <summary>
    /// Very simple implementation of ICommand.
    /// Should be use for any non specific case.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public RelayCommand(Action execute) : this(execute, null)
        { }

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));

            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // A null guard means the command can always run; otherwise the guard is called on
            // every query.
            return this.canExecute == null || this.canExecute();
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public void Execute(object parameter)
        {
            this.execute();
        }
    }
}
