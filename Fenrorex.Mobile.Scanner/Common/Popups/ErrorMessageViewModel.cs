/*
 * Error popup view model that adds a cancel label to the base message view model.
 */
using Fenrorex.Mobile.Common.Events;
using Fenrorex.Mobile.Common.Localize;

namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    public class ErrorMessageViewModel : BaseMessageViewModel
    {
        /// <summary>
        /// Rebuilt on every read, appending FunctionKey's result for the cancel key.
        /// </summary>
        public string LabelCancel => Loc.ByKeyDefault("AnulujOperacje", "Anuluj operację") + FunctionKey(Keys.Cancel);

        public ErrorMessageViewModel() { }
    }
}
