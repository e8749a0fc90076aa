/*
 * Wraps delegates as ICommand for bindings. CommandBase fixes CanExecute to true and ignores
 * CanExecuteChanged subscriptions, so each subclass supplies only Execute. The generic variants
 * cast the binding parameter to T, and the async variants start the delegate's task and await it
 * inside async void.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ElvaFen.Forms.Common.Binding
{
    /// <summary>
    /// Commands that run a delegate; they can always execute.
    /// </summary>
    public abstract class CommandBase : ICommand
    {
        /// <summary>
        /// The empty accessors mean handlers are never stored or raised, so a bound control never
        /// sees its enabled state change.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public abstract void Execute(object parameter);
    }

    public class DelegateCommand : CommandBase
    {
        readonly Action _execute;

        public DelegateCommand(Action execute)
        {
            _execute = execute;
        }

        /// <summary>
        /// Lets code run the command directly without passing a parameter.
        /// </summary>
        public void Execute()
        {
            _execute();
        }

        public override void Execute(object parameter)
        {
            _execute();
        }
    }

    /// <summary>
    /// The parameter is cast to T.
    /// </summary>
    public class DelegateCommand<T> : CommandBase
    {
        readonly Action<T> _execute;

        public DelegateCommand(Action<T> execute)
        {
            _execute = execute;
        }

        public override void Execute(object parameter)
        {
            // A parameter of another type throws InvalidCastException; null works for reference
            // and nullable T, but throws NullReferenceException when T is a non-nullable value
            // type.
            _execute((T)parameter);
        }
    }

    public class AsyncDelegateCommand : CommandBase
    {
        readonly Func<Task> _execute;

        public AsyncDelegateCommand(Func<Task> execute)
        {
            _execute = execute;
        }

        /// <summary>
        /// Because this is async void, the caller cannot await it, and an exception from the task
        /// is rethrown on the captured context instead of being returned.
        /// </summary>
        public override async void Execute(object parameter)
        {
            await _execute();
        }
    }

    public class AsyncDelegateCommand<T> : CommandBase
    {
        readonly Func<T, Task> _execute;

        public AsyncDelegateCommand(Func<T, Task> execute)
        {
            _execute = execute;
        }

        public override async void Execute(object parameter)
        {
            await _execute((T)parameter);
        }
    }
}
