/*
 * Exception type for failures in obtaining the driver. Every constructor only forwards to the
 * matching NDivertException constructor, so the hResult overloads also build their message by
 * asking the driver for the error text.
 */
using System;

namespace BrareVan.Liberation.NDivert.Exceptions
{
    public class DriverAcquisitionException : NDivertException
    {
        public DriverAcquisitionException() : base()
        {
        }

        public DriverAcquisitionException(string message) : base(message)
        {
        }

        public DriverAcquisitionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public DriverAcquisitionException(string message, Exception innerException, NDivertExceptionTypes exceptionType)
            : base(message, innerException, exceptionType)
        {
        }

        /// <summary>
        /// Through NDivertException, ExceptionType is derived from hResult here: the file-not-found
        /// and access-denied codes get specific types, and any other code gets GeneralMessage.
        /// </summary>
        public DriverAcquisitionException(int hResult) : base(hResult)
        {
        }

        public DriverAcquisitionException(int hResult, NDivertExceptionTypes exceptionType) : base(hResult, exceptionType)
        {
        }
    }
}
