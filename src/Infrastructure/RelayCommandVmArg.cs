/*
 * Wraps delegates as a WPF ICommand like the view-model command, but the action and guard also
 * receive the command parameter, cast to TArgument on every call. The view model is fixed at
 * construction and is always passed as the first argument. CanExecuteChanged forwards subscribers
 * to CommandManager.RequerySuggested, so the guard is re-queried on WPF's schedule.
 */
using System;
using System.Windows.Input;

namespace Eir.Infrastructure
{
    /// <summary>
    /// Implementation of ICommand with a delegate for the view model and an argument.
    /// 
    /// Use View model and parameter to Execute and CanExecute methods.
    /// </summary>
    /// <typeparam name="TViewModel"></typeparam>
    /// <typeparam name="TArgument"></typeparam>
    public class RelayCommandVmArg<TViewModel, TArgument> : ICommand
    {
        private readonly TViewModel viewModel;
        private readonly Action<TViewModel, TArgument> execute;
        private readonly Func<TViewModel, TArgument, bool> canExecute;

        public RelayCommandVmArg(TViewModel viewModel, Action<TViewModel, TArgument> execute) : this(viewModel, execute, null)
        { }

        public RelayCommandVmArg(TViewModel viewModel, Action<TViewModel, TArgument> execute, Func<TViewModel, TArgument, bool> canExecute)
        {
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
            // The cast throws InvalidCastException when the parameter is not a TArgument. A null
            // parameter fails the unboxing when TArgument is a non-nullable value type. When no
            // guard is set, the cast is skipped entirely.
            return this.canExecute == null || this.canExecute(this.viewModel, (TArgument)parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public void Execute(object parameter)
        {
            this.execute(this.viewModel, (TArgument)parameter);
        }
    }
}
