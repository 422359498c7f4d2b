namespace Fenrorex.Mobile.Common.Exceptions
{
    /// <summary>
    /// An argument that the method cannot work with; ParamName names it when known.
    /// </summary>
    public class ArgumentFenrorexException : FenrorexException
    {
        public ArgumentFenrorexException(string message) : base(message)
        {
        }

        public ArgumentFenrorexException(string message, string paramName) : base(message)
        {
            ParamName = paramName;
        }

        public string ParamName { get; }
    }
}
