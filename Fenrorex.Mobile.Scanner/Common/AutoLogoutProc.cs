/*
 * Logs the user out after a configured span of minutes without interaction. A lazily created
 * shared instance reads its settings from IConfig; SetSeetings starts or stops tracking to match
 * them, and each UserInteraction call either refreshes the timestamp or queues logout on the main
 * thread.
 */
using Fenrorex.Mobile.Scanner.ViewModels;
using System;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.Common
{
    public sealed class AutoLogoutProc
    {
        private static AutoLogoutProc _value;
        public static AutoLogoutProc Value
        {
            get
            {
                if (_value == null)
                {
                    _value = new AutoLogoutProc(DependencyService.Get<IConfig>());
                }
                return _value;
            }
        }

        IConfig _config { get; }
        bool autoLogout;
        int autoLogoutMinutes;
        /// <summary>
        /// MaxValue while stopped; Start replaces it with the current time before UserInteraction
        /// ever adds minutes to it.
        /// </summary>
        DateTime lastUserInteractionTime = DateTime.MaxValue;
        bool isStart = false;

        AutoLogoutProc(IConfig config)
        {
            _config = config;

            SetSeetings();
        }

        public void SetSeetings()
        {
            autoLogout = _config.AutoLogout;
            autoLogoutMinutes = _config.AutoLogoutMinutes;
            if (_config.AutoLogout && !isStart)
                Start();
            if (!_config.AutoLogout && isStart)
                Stop();
        }

        public void UserInteraction()
        {
            if (!isStart || !autoLogout) return;
            // With 10 minutes and a last interaction at 9:00, a call at 9:11 logs out, while one
            // at 9:05 stores 9:05.
            if (lastUserInteractionTime.AddMinutes(autoLogoutMinutes) < DateTime.Now)
            {
                // Logout runs only if the main page is a MasterDetailPage bound to a
                // MainViewModel.
                var bindingContext = (Application.Current?.MainPage as MasterDetailPage)?.BindingContext;
                if (bindingContext is MainViewModel mvm)
                    Device.BeginInvokeOnMainThread(async () => await mvm.Logout());
            }
            else lastUserInteractionTime = DateTime.Now;
        }

        public void Start()
        {
            lastUserInteractionTime = DateTime.Now;
            isStart = true;
        }

        public void Stop()
        {
            lastUserInteractionTime = DateTime.MaxValue;
            isStart = false;
        }
    }
}
