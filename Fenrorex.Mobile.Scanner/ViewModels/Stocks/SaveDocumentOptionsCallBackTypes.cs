/*
 * Choices when saving a document: save, close, delete, or go back.
 */
namespace Fenrorex.Mobile.Scanner.ViewModels.Stocks
{
    public enum SaveDocumentOptionsCallBackTypes
    {
        SaveDoc,
        CloseDoc,
        DeleteDoc,
        Back
    }
}
