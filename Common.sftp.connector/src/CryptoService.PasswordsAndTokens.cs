/*
 * Encrypts and decrypts passwords and tokens through Encrypt and Decrypt under the shared
 * PublicKey. A password is repeated three times and a token twice before encryption, and
 * decryption cuts the result back to a third or a half. Exceptions that reach these methods are
 * logged and rethrown.
 */
using System;

namespace Common.sftp.connector
{
    //=================
    // Public Interface
    //=================
    public sealed partial class CryptoService
    {
        /// <summary>
        /// Null or empty input gives an empty string without encrypting anything.
        /// </summary>
        public string EncryptPassword(string aPassword)
        {
            var _ReturnValue = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(aPassword))
                    return string.Empty;

                // Example: "ab" is encrypted as "ababab".
                _ReturnValue = Encrypt(PublicKey, aPassword + aPassword + aPassword);
            }
            catch (Exception ex)
            {
                Logs.Emit(SftpEventId.CriticalError, ex, false);
                throw;
            }

            return _ReturnValue;
        }
        public string DecryptPassword(string aEncryptedPassword)
        {
            var _ReturnValue = string.Empty;
            try
            {
                string _DecryptedText = Decrypt(PublicKey, aEncryptedPassword);
                // Example: "ababab" has length 6, which is divisible by 3, so "ab" is returned. A
                // length not divisible by 3, or the empty result of a failed Decrypt, is returned
                // unchanged. The three parts are not compared with each other.
                _ReturnValue = _DecryptedText.Length > 0 && _DecryptedText.Length % 3 == 0 ? _DecryptedText.Substring(0, _DecryptedText.Length / 3) : _DecryptedText;
            }
            catch (Exception ex)
            {
                Logs.Emit(SftpEventId.CriticalError, ex, false);
                throw;
            }

            return _ReturnValue;
        }

        public string EncryptToken(string aToken)
        {
            var _ReturnValue = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(aToken))
                    return string.Empty;

                // Example: "xy" is encrypted as "xyxy", and DecryptToken halves any even-length
                // result back to "xy".
                _ReturnValue = Encrypt(PublicKey, aToken + aToken);
            }
            catch (Exception ex)
            {
                Logs.Emit(SftpEventId.CriticalError, ex, false);
                throw;
            }

            return _ReturnValue;
        }
        public string DecryptToken(string aEncryptedToken)
        {
            var _ReturnValue = string.Empty;
            try
            {
                string _DecryptedText = Decrypt(PublicKey, aEncryptedToken);
                _ReturnValue = _DecryptedText.Length > 0 && _DecryptedText.Length % 2 == 0 ? _DecryptedText.Substring(0, _DecryptedText.Length / 2) : _DecryptedText;
            }
            catch (Exception ex)
            {
                Logs.Emit(SftpEventId.CriticalError, ex, false);
                throw;
            }

            return _ReturnValue;
        }
    }
}
