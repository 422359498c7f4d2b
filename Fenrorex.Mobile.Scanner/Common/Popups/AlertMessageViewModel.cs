/*
 * Alert popup view model; all its behavior comes from BaseMessageViewModel.
 */
namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    public class AlertMessageViewModel : BaseMessageViewModel
    {
        /// <summary>
        /// Adds no setup; the base parameterless constructor still runs first.
        /// </summary>
        public AlertMessageViewModel()
        {
        }
    }
}
