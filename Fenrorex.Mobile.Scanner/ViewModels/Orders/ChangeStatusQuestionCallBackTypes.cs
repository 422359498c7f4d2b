/*
 * Answers to a status change question: with verification, without it, or cancel.
 */
namespace Fenrorex.Mobile.Scanner.ViewModels.Orders
{
    public enum ChangeStatusQuestionCallBackTypes
    {
        WithVerification,
        NoVerification,
        Cancel
    }
}
