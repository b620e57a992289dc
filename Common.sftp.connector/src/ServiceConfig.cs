using System;

namespace Common.sftp.connector
{
    public static class ServiceConfig
    {
        /// <summary>
        /// The logon types that SftpService handles.
        /// </summary>
        public static readonly string[] VALID_LOGON_TYPES = { "normal", "private-key" };

        /// <summary>
        /// Seconds to wait before each upload try: the first try goes at once, and the wait of
        /// the last step holds for every later try.
        /// </summary>
        private static readonly int[] RETRY_TIMEOUTS = { 0, 10, 30, 60, 300, 900 };

        public static int RetryTimeout(int aRetryIndex)
        {
            return RETRY_TIMEOUTS[Math.Min(aRetryIndex, RETRY_TIMEOUTS.Length - 1)];
        }
    }
}
