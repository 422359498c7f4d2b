namespace Fenrorex.Mobile.Common.Events
{
    /// <summary>
    /// Function keys F1 to F12, in order, with default values 0 to 11, then the other keys the scanner sends.
    /// </summary>
    public enum Keys
    {
        F1,
        F2,
        F3,
        F4,
        F5,
        F6,
        F7,
        F8,
        F9,
        F10,
        F11,
        F12,
        Cancel,
        Delete,
        End,
        Esc,
        EscKey,
        Exit,
        Home,
        Login,
        Logout,
        NextProduct,
        ProductList,
        StartRecord,
        StopOrder,
    }
}
