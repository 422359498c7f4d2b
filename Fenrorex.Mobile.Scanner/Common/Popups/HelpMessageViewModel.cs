using System.Threading.Tasks;
using Fenrorex.Mobile.Common.Localize;
using Fenrorex.Mobile.Scanner.Sql;
using Fenrorex.Mobile.Scanner.Sql.Models;

namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    /// <summary>
    /// Help popup; with "do not show again" on, closing it saves a HelpSettings row for this user
    /// and panel, which makes MessageBox.Help skip this help later.
    /// </summary>
    public class HelpMessageViewModel : BaseMessageViewModel
    {
        public string LabelOk => Loc.ByKeyDefault("OK", "OK");
        public string LabelDoNotShowAgain => Loc.ByKeyDefault("NiePokazujWiecej", "Nie pokazuj więcej");

        public string HeplId { get; set; }

        public bool IsVisibleDoNotShowAgain { get; set; } = true;

        private bool doNotShowAgain;
        public bool DoNotShowAgain
        {
            get => doNotShowAgain;
            set => SetProperty(ref doNotShowAgain, value);
        }

        protected override async Task CancelProc()
        {
            if (!CanExecute())
                return;

            if (DoNotShowAgain && IsVisibleDoNotShowAgain)
            {
                await new SqlHelper<HelpSettings>().SaveItemAsync(new HelpSettings
                {
                    PanelName = Config.PanelName,
                    User = Config.User,
                    HeplId = HeplId
                });
            }

            await base.CancelProc();
        }
    }
}
