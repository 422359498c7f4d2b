/*
 * Adapts parameterless async delegates to the object-parameter command base by wrapping them in
 * lambdas that ignore the command argument; the parameter-taking overloads pass straight through
 * to the base.
 */
using System;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common.Exceptions;


namespace Fenrorex.Mobile.Common.Mvvm.Commands {
    public class CommandAsync : CommandAsync<object> {
        #region Constructors
        public CommandAsync (Func<object, Task> execute) : base (execute) {
        }

        public CommandAsync (Func<object, Task> execute, Func<object, bool> canExecute) : base (execute, canExecute) {
        }

        /// <summary>
        /// The wrapping lambda is never null even when execute is null, so the null check has to
        /// happen here, after chaining.
        /// </summary>
        public CommandAsync (Func<Task> execute) : this (x => execute ()) {
            if (execute == null) {
                throw new ArgumentFenrorexException (_ExceptionMsg, nameof (execute));
            }
        }

        public CommandAsync (Func<Task> execute, Func<bool> canExecute) : this (x => execute (), x => canExecute ()) {
            if (execute == null) {
                throw new ArgumentFenrorexException (_ExceptionMsg, nameof (execute));
            }

            if (canExecute == null) {
                throw new ArgumentFenrorexException (_ExceptionMsg, nameof (canExecute));
            }
        }
        #endregion
    }
}
