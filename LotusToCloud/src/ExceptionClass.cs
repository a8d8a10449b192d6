using System;

namespace LotusToCloud
{
    /// <summary>
    /// Tells network failures apart: each check returns false when the exception is that failure.
    /// </summary>
    static class ExceptionClass
    {
        /// <summary>
        /// Each check is inverted: it returns true when the message lacks its phrase. The match is
        /// a case-sensitive substring test on the message text.
        /// </summary>
        internal static bool CheckRemoteNameException(Exception ex)
        {
            return !ex.Message.Contains("The remote name could not be resolved");
        }

        internal static bool CheckRemoteServerException(Exception ex)
        {
            return !ex.Message.Contains("Unable to connect to the remote server");
        }

        internal static bool CheckUnableToWriteException(Exception ex)
        {
            return !ex.Message.Contains("Unable to write data to the transport connection");
        }
    }
}
