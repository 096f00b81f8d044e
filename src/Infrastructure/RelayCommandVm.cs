/*
 * Wraps delegates that take a view model as a WPF ICommand, with the view model fixed at
 * construction. Execute and CanExecute always pass that stored view model to the action and guard
 * and never look at the command parameter. Handlers added to CanExecuteChanged are forwarded to
 * CommandManager.RequerySuggested, so WPF re-queries the guard whenever it suggests a requery.
 */
using System;
using System.Windows.Input;

namespace Eir.Infrastructure
{
    /// <summary>
    /// Implementation of ICommand with a delegate for the view model.
    /// 
    /// Use View model instead of parameter to Execute and CanExecute methods.
    /// </summary>
    /// <typeparam name="TViewModel"></typeparam>
    public class RelayCommandVm<TViewModel> : ICommand
    {
        private readonly TViewModel viewModel;
        private readonly Action<TViewModel> execute;
        private readonly Func<TViewModel, bool> canExecute;

        public RelayCommandVm(TViewModel viewModel, Action<TViewModel> execute) : this(viewModel, execute, null)
        { }

        public RelayCommandVm(TViewModel viewModel, Action<TViewModel> execute, Func<TViewModel, bool> canExecute)
        {
            // The view model and the action are both required. The guard may be null, and then
            // CanExecute always returns true.
            if (viewModel == null)
                throw new ArgumentNullException(nameof(viewModel));
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));

            this.viewModel = viewModel;
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return this.canExecute == null || this.canExecute(this.viewModel);
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public void Execute(object parameter)
        {
            this.execute(this.viewModel);
        }
    }
}
