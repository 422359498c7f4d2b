/*
 * Wraps an async delegate that takes T as an ICommand for bindings. Execute and CanExecute both
 * convert the untyped parameter through ToParameter before calling their delegates. Without a
 * canExecute predicate the command always reports true. CanExecuteChanged is raised only when
 * ChangeCanExecute is called.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Fenrorex.Mobile.Common.Exceptions;


namespace Fenrorex.Mobile.Common.Mvvm.Commands {
    /// <summary>
    /// Command that runs an async method with the command parameter as T.
    /// </summary>
    public class CommandAsync<T> : ICommand {
        protected const string _ExceptionMsg = "The delegate cannot be null";

        readonly Func<T, Task> execute;
        readonly Func<T, bool> canExecute;

        public event EventHandler CanExecuteChanged;

        #region Constructors
        public CommandAsync (Func<T, Task> execute) {
            this.execute = execute ?? throw new ArgumentFenrorexException (_ExceptionMsg, nameof (execute));
        }

        public CommandAsync (Func<T, Task> execute, Func<T, bool> canExecute) : this (execute) {
            this.canExecute = canExecute ?? throw new ArgumentFenrorexException (_ExceptionMsg, nameof (canExecute));
        }
        #endregion

        public bool CanExecute (object parameter) {
            // With no predicate the null-coalescing falls through to true.
            return canExecute?.Invoke (ToParameter (parameter)) ?? true;
        }

        public async void Execute (object parameter) {
            await execute (ToParameter (parameter));
        }

        /// <summary>
        /// Tells the bound controls to ask CanExecute again.
        /// </summary>
        public void ChangeCanExecute () {
            CanExecuteChanged?.Invoke (this, EventArgs.Empty);
        }

        static T ToParameter (object parameter) {
            // A parameter of another type, or null, becomes default(T). With T as int, the string
            // "5" gives 0, not 5.
            return parameter is T value ? value : default (T);
        }
    }
}
