/*
 * Defines a message view model that adds nothing to its base class.
 */
namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    public class InformationMessageViewModel : BaseMessageViewModel
    {
        public InformationMessageViewModel() {

        }
    }
}
