/*
 * Navigation menu entries, from the progress screen through app pages to logout and closing;
 * ProcesData has value zero.
 */
namespace Fenrorex.Mobile.Scanner.ViewModels
{
    public enum MenuItemType
    {
        ProcesData,

        Start,
        About,
        PanelLogin,
        Settings,
        Product,
        Demo,
        EventLog,
        PrinterSettings,
        Synchronization,
        LogoutFromApp,
        LogoutFromPanel,
        CloseApp
    }
}
