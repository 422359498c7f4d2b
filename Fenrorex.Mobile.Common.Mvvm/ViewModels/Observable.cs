using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Fenrorex.Mobile.Common.Mvvm.ViewModels {
    /// <summary>
    /// Base of view models and models that notify bindings of changes. It has no public properties,
    /// so SQLite tables and JSON models derived from it get no extra columns or fields.
    /// </summary>
    public class Observable : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and raises PropertyChanged; an equal value changes nothing.
        /// </summary>
        protected bool SetProperty<T> (ref T backingStore, T value, [CallerMemberName] string propertyName = "") {
            if (EqualityComparer<T>.Default.Equals (backingStore, value)) {
                return false;
            }

            backingStore = value;
            OnPropertyChanged (propertyName);
            return true;
        }

        protected void OnPropertyChanged ([CallerMemberName] string propertyName = "") {
            PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (propertyName));
        }

        /// <summary>
        /// Runs the action on the main thread; the task completes when the action has finished.
        /// </summary>
        protected Task RunOnUIThread (Action action) {
            return Xamarin.Forms.Device.InvokeOnMainThreadAsync (action);
        }

        protected Task RunOnUIThread (Func<Task> action) {
            return Xamarin.Forms.Device.InvokeOnMainThreadAsync (action);
        }
    }
}
