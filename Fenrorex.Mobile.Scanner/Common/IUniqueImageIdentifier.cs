namespace Fenrorex.Mobile.Scanner.Common
{
    /// <summary>
    /// Interfejs do identyfikowania obrazka (np. produktu) - dzięki temu nie trzeba pobierać go za każdym razem, jak wyświatlamy ekran
    /// </summary>
    public interface IUniqueImageIdentifier
    {
        /// <summary>
        /// Redeclared so an implementation must give a stable key for its image, which lets a
        /// cached image be reused.
        /// </summary>
        string ToString();
    }
}
