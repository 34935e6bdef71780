/*
 * Exception for failed native calls that carries an HResult and a TalbeZoExceptionTypes category.
 * The int-only constructor chooses the category from the code, then hands off to the two-argument
 * constructor, which builds a fixed message containing the code and stores both values. The
 * message-based constructors leave the category at its default, GeneralMessage.
 */
namespace BrareVan.TalbeZo.API.Exceptions
{
    public class TalbeZoException : Exception
    {
        public TalbeZoExceptionTypes ExceptionType { get; }

        public TalbeZoException() : base() {}

        public TalbeZoException(string message) : base(message) {}

        public TalbeZoException(string message, Exception innerException)
            : base(message, innerException)
        {}

        public TalbeZoException(string message,
                                Exception innerException,
                                TalbeZoExceptionTypes exceptionType)
            : base(message, innerException)
        {
            ExceptionType = exceptionType;
        }

        public TalbeZoException(int hResult)
            : this(hResult, GetExceptionType(hResult, TalbeZoExceptionTypes.GeneralMessage))
        {}

        public TalbeZoException(int hResult, TalbeZoExceptionTypes exceptionType)
            : base(GetErrorMessage(hResult))
        {
            ExceptionType = exceptionType;
            // Overwrites the base HResult so callers can read the native code back from the
            // exception.
            HResult = hResult;
        }

        private static TalbeZoExceptionTypes GetExceptionType(int hResult,
                                                            TalbeZoExceptionTypes defaultExceptionType)
        {
            // Only codes 2 and 5 get their own category; for example, -1 falls through to the
            // default that is passed in.
            switch (hResult)
            {
                case 2:
                    return TalbeZoExceptionTypes.TalbeZoServiceNotRunning;
                case 5:
                    return TalbeZoExceptionTypes.TalbeZoServiceLocked;
                default:
                    return defaultExceptionType;
            }
        }

        private static string GetErrorMessage(int hResult)
        {
            return $"TalbeZo API native call failed (HResult: {hResult})";
        }
    }
}
