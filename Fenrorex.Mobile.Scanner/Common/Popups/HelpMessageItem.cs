namespace Fenrorex.Mobile.Scanner.Common.Popups
{
  /// <summary>
  /// Plain data holder with no validation; any property may be null or empty.
  /// </summary>
  public class HelpMessageItem
  {
    /// <summary>Gets or sets the Key</summary>
    public string HelpId { get; set; }

    /// <summary>Gets or sets the Title</summary>
    public string Title { get; set; }

    /// <summary>Gets or sets the Help Text</summary>
    public string Message { get; set; }
  }
}
