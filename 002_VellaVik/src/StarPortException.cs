/*
 * An exception whose HResult carries a caller-supplied result code; the constructors mirror
 * Exception's message and inner-exception forms, and the one-argument form keeps the default
 * message.
 */
using System;

namespace VellaVik
{
    class StarPortException : Exception
    {
        public StarPortException(int resultCode)
        {
            base.HResult = resultCode;
        }

        public StarPortException(string message, int resultCode) : base(message)
        {
            base.HResult = resultCode;
        }

        public StarPortException(string message, Exception innerException, int resultCode) : base(message, innerException)
        {
            base.HResult = resultCode;
        }
    }
}
