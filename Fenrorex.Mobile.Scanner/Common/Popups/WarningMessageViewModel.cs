/*
 * Warning message view model that only calls BaseMessageViewModel's parameterless constructor.
 */
namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    public class WarningMessageViewModel : BaseMessageViewModel
    {
        public WarningMessageViewModel() : base() { }
    }
}
