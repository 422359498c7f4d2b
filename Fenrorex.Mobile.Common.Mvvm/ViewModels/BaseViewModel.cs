/*
 * Base view model that keeps a busy flag, refreshes command executability after every property
 * change, and routes key presses to the view model of the topmost page. SendKeyPress picks a
 * binding context and publishes a message from it; every instance subscribes in its constructor
 * but reacts only when it is that sender, then runs OnKeyPress on the UI thread. Command
 * properties are gathered once, by reflection, during construction.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;
using SQLite;
using Xamarin.Forms;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using System.ComponentModel;
using Fenrorex.Mobile.Common.Events;


namespace Fenrorex.Mobile.Common.Mvvm.ViewModels {
    public class BaseViewModel : Observable {

        private bool isBusy;
        private Command<Entry> passwordCommand; 
        private string title = string.Empty;
        private readonly List<ICommand> commands = new List<ICommand>();
        private static readonly object messageLock = new object();

        protected MasterDetailPage mainPage {
            get {
                return Application.Current?.MainPage as MasterDetailPage;
            }
        }

        protected Page detailPage {
            get {
                return mainPage?.Detail;
            }
        }

        protected Page menuPage {
            get {
                return mainPage?.Master;
            }
        }

        [Ignore]
        public virtual bool IsBusy {
            get { return isBusy; }
            set {
                SetProperty (ref isBusy, value);
                // IsNotBusy has no field of its own, so bindings learn of its change only through
                // this extra notification.
                OnPropertyChanged ("IsNotBusy");
            }
        }

        [Ignore]
        public bool IsNotBusy {
            get { return !isBusy; }
        }

        [Ignore]
        public string Title {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        
        #region Commands
        
        public ICommand PasswordCommand => passwordCommand ?? (passwordCommand = new Command<Entry>(PasswordProc));

        public BaseViewModel () {
            // All instances share this lock, so concurrent constructions subscribe one at a time.
            lock (messageLock) {
                MessagingCenter.Subscribe<object, KeyFenrorexEventArgs> (this, "KeyFenrorexEventArgs_MessagingKeyDownName", async (sender, e) => {
                    await InvokeKeyPress (sender, e);
                });
            }

            // Reading each command property here creates lazily built commands such as
            // PasswordCommand; a command a derived constructor body assigns later is still null
            // now and is stored as null.
            GetCommandList ();
            // Any property change, including IsBusy, re-evaluates every collected command's
            // CanExecute.
            PropertyChanged += BaseViewModel_PropertyChanged;
        }


        void PasswordProc (Entry entry) {
            if (entry == null) {
                return;
            }

            entry.IsPassword = !entry.IsPassword;
        }

        void GetCommandList () {
            foreach (var item in this.GetType ().GetProperties ()) {
                if (typeof (ICommand).IsAssignableFrom (item.PropertyType)) {
                    commands.Add (item.GetValue (this) as ICommand);
                }
            }
        }

        void BaseViewModel_PropertyChanged (object sender, PropertyChangedEventArgs e) {
            ChangeCanExecute ();
        }

        public void ChangeCanExecute () {
            // Null entries drop out because their GetType is null and IsAssignableFrom(null) is
            // false.
            foreach (var item in commands.Where(x => typeof(Xamarin.Forms.Command).IsAssignableFrom(x?.GetType()))) {
                (item as Xamarin.Forms.Command).ChangeCanExecute ();
            }

            foreach (var item in commands.Where (x => typeof (Commands.CommandAsync).IsAssignableFrom (x?.GetType ()))) {
                (item as Commands.CommandAsync).ChangeCanExecute ();
            }
        }
        #endregion

        public static bool SendKeyPress(Page page, string keyCode) {
            if (page == null || string.IsNullOrEmpty(keyCode)) {
                return false;
            }

            // The topmost popup wins, then the topmost modal page, then the page itself.
            object context = (PopupNavigation.Instance.PopupStack.LastOrDefault()?.BindingContext);

            if(context == null) {
                context = page.Navigation.ModalStack.LastOrDefault()?.BindingContext;
            }

            if(context == null) {
                context = page.BindingContext;
            }

            Keys key;
            // Returns false when no context was found or the code names no Keys member, case
            // ignored.
            if(context != null && Enum.TryParse(keyCode.ToUpper(), true, out key)) {
                MessagingCenter.Send(context, "KeyFenrorexEventArgs_MessagingKeyDownName", new KeyFenrorexEventArgs {
                    Key = key
                });

                return true;
            }

            return false;
        }

        async Task InvokeKeyPress (object sender, KeyFenrorexEventArgs e) {
            // The message sender is the chosen binding context, so only the view model bound to
            // the top page handles the key.
            if (sender != (object)this) {
                return;
            }

            await RunOnUIThread (async () => {
                await OnKeyPress (e);
            });
        }

        /// <summary>
        /// Default does nothing; derived view models override it to handle keys.
        /// </summary>
        protected virtual async Task OnKeyPress(KeyFenrorexEventArgs e) {
            await Task.Run(() => {
            });
        }

       

        public bool CanExecute () {
            return IsNotBusy;
        }

        /// <summary>
        /// The parameter is ignored; executability depends only on the busy flag.
        /// </summary>
        public bool CanExecute<T> (T parameter) {
            return CanExecute ();
        }

        /// <summary>
        /// Clearing IsBusy raises its change notifications, which in turn refresh every command's
        /// CanExecute.
        /// </summary>
        public async Task CallBack<T> (T callBack) {
            IsBusy = false;
        }
    }
}
