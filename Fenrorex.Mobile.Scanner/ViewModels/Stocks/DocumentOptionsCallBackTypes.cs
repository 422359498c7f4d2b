/*
 * Document option choices: settings, note, correct, close, delete, or back.
 */
namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    public enum DocumentOptionsCallBackTypes
    {
        Settings,
        Note,
        Correct,
        CloseDoc,
        DeleteDoc,
        Back
    }
}
