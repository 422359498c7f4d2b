/*
 * Shows modal popups through Rg.Plugins.Popup, playing a sound chosen by message type before
 * pushing the matching view. Help popups arrive by two routes. Init subscribes to the
 * "HelpMessageName" message, which always shows the requested help. Help first looks up
 * HelpSettings rows for the current user, panel and help id, and skips the popup when any row
 * exists. IsTest short-circuits Show and Help, but not the messaging route.
 */
using Fenrorex.Mobile.Scanner.Common.Popups;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Settings = Fenrorex.Mobile.Common.Settings;

namespace Fenrorex.Mobile.Scanner.Common
{
    public class MessageBox
    {
        /// <summary>
        /// When true, Show and Help return at once: no sound, no popup, and Help does not invoke
        /// its callback.
        /// </summary>
        public static bool IsTest { get; set; } = false;

        private static readonly object messageLock = new object();

        /// <summary>
        /// Must run before any "HelpMessageName" message is sent, otherwise this class has no
        /// handler for it. The App instance is the subscriber, and the payload is the help id.
        /// </summary>
        public static void Init(App app)
        {
            lock (messageLock)
            {
                MessagingCenter.Subscribe<object, string>(app, "HelpMessageName", (sender, heplId) =>
                {
                    ShowHelp(sender, heplId);
                });
            }
        }

        /// <summary>
        /// Ignores a null or empty id. The push is marshalled to the main thread because the
        /// message can be sent from any thread. This route neither consults HelpSettings nor offers
        /// "do not show again", and it passes no callback.
        /// </summary>
        private static void ShowHelp(object sender, string heplId)
        {

            if (String.IsNullOrEmpty(heplId))
            {
                return;
            }

            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {

                var item = HelpMessageHelper.GetHelpItem(heplId);

                await PopupNavigation.Instance.PushAsync(new HelpMessage()
                {
                    BindingContext = new HelpMessageViewModel()
                    {
                        Title = item.Title,
                        Message = item.Message,
                        HeplId = item.HelpId,
                        IsVisibleDoNotShowAgain = false,
                    }
                }, Settings.WithAnimatePage);



            });
        }

        /// <summary>
        /// Shorthand for an Information popup.
        /// </summary>
        public static async Task Show(string title, string message, Func<CallBackTypes, Task> callBack = null)
        {
            await Show(title, message, MessageBoxTypes.Information, callBack);
        }


        /// <summary>
        /// Alert, Error and Warning play the Error sound, while Information and Question play Info.
        /// ErrorProductNotFound uses the same ErrorMessage view as Error but a sound of its own. A
        /// type not listed here does nothing, and its callback is never handed to a popup.
        /// </summary>
        public static async Task Show(string title, string message, MessageBoxTypes type, Func<CallBackTypes, Task> callBack = null)
        {
            if (IsTest)
            {
                return;
            }

            switch (type)
            {
                case MessageBoxTypes.Alert:
                    SoundHelper.Play(SoundType.Error);
                    await PopupNavigation.Instance.PushAsync(new AlertMessage()
                    {
                        BindingContext = new AlertMessageViewModel()
                        {
                            Title = title,
                            Message = message,
                            CallBack = callBack,
                        }
                    }, Settings.WithAnimatePage);
                    break;
                case MessageBoxTypes.ErrorProductNotFound:
                    SoundHelper.Play(SoundType.ErrorIdentifyScannedProd);
                    await PopupNavigation.Instance.PushAsync(new ErrorMessage()
                    {
                        BindingContext = new ErrorMessageViewModel()
                        {
                            Title = title,
                            Message = message,
                            CallBack = callBack,
                        }
                    }, Settings.WithAnimatePage);
                    break;
                case MessageBoxTypes.Error:
                    SoundHelper.Play(SoundType.Error);
                    await PopupNavigation.Instance.PushAsync(new ErrorMessage()
                    {
                        BindingContext = new ErrorMessageViewModel()
                        {
                            Title = title,
                            Message = message,
                            CallBack = callBack,
                        }
                    }, Settings.WithAnimatePage);
                    break;
                case MessageBoxTypes.Information:
                    SoundHelper.Play(SoundType.Info);
                    await PopupNavigation.Instance.PushAsync(new InformationMessage()
                    {
                        BindingContext = new InformationMessageViewModel()
                        {
                            Title = title,
                            Message = message,
                            CallBack = callBack,
                        }
                    }, Settings.WithAnimatePage);
                    break;
                case MessageBoxTypes.Question:
                    SoundHelper.Play(SoundType.Info);
                    await PopupNavigation.Instance.PushAsync(new QuestionMessage()
                    {
                        BindingContext = new QuestionMessageViewModel()
                        {
                            Title = title,
                            Message = message,
                            CallBack = callBack,
                        }
                    }, Settings.WithAnimatePage);
                    break;
                case MessageBoxTypes.Warning:
                    SoundHelper.Play(SoundType.Error);
                    await PopupNavigation.Instance.PushAsync(new WarningMessage()
                    {
                        BindingContext = new WarningMessageViewModel()
                        {
                            Title = title,
                            Message = message,
                            CallBack = callBack,
                        }
                    }, Settings.WithAnimatePage);
                    break;
            }
        }

        /// <summary>
        /// A caller that awaits this with a callback gets one of two outcomes: the callback goes to
        /// the popup when help is shown, or it runs immediately with Cancel when help is skipped.
        /// </summary>
        public static async Task Help(string heplId, Func<CallBackTypes, Task> callBack = null)
        {
            if (IsTest)
            {
                return;
            }

            // User and panel name scope the HelpSettings lookup, so help state is per user per
            // panel.
            var config = DependencyService.Get<IConfig>();
            SqlHelper<HelpSettings> sqlHelper = new SqlHelper<HelpSettings>();


            var user = config.User;
            var panelName = config.PanelName;
            var items = await sqlHelper.GetItemsAsync(x => x.PanelName == panelName
                                                           && x.User == user
                                                           && x.HeplId == heplId);

            // No matching row means this help has not been suppressed, so it is shown with its
            // callback attached.
            if (items.Count <= 0)
            {
                var item = HelpMessageHelper.GetHelpItem(heplId);

                await PopupNavigation.Instance.PushAsync(new HelpMessage()
                {
                    BindingContext = new HelpMessageViewModel()
                    {
                        Title = item.Title,
                        Message = item.Message,
                        HeplId = item.HelpId,
                        CallBack = callBack,
                    }
                }, Settings.WithAnimatePage);

            }
            else if (callBack != null)
            {
                // Help is skipped. Cancel is reported straight away so the caller's flow continues
                // without waiting on a popup.
                await callBack(CallBackTypes.Cancel);
            }
        }
    }
}
