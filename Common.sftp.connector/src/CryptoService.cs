/*
 * Encrypts strings with AES-256 in CBC mode under a key string. The key string first goes through
 * Encode, which turns each character into two using two 17-character tables, and is then stretched
 * with PBKDF2 over a random salt. The output is Base64 of salt, IV and ciphertext, so Decrypt can
 * rebuild the key and IV from the data alone. Failures are logged and reported as an empty string
 * rather than thrown.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Common.sftp.connector
{
    //===========
    // Interface
    //===========
    public sealed partial class CryptoService
    { }

    //======
    // Keys
    //======
    public sealed partial class CryptoService
    {
        /// <summary>
        /// The key string the password and token helpers pass to Encrypt and Decrypt. Text
        /// encrypted under one value does not decrypt to the same text under another.
        /// </summary>
        internal static string PublicKey = "YOUR_ENCRYPTION_KEY_PLACEHOLDER";
    }

    //========
    // Fields
    //========
    public sealed partial class CryptoService
    {
        /// <summary>
        /// Both tables have 17 characters, matching the divisor in Encode and Decode. Changing
        /// either table changes the encoded key and so every derived AES key.
        /// </summary>
        private static string fEncipherCol = "ZXCVBNMRTEWQPKIHY";
        private static string fEncipherRow = "LKJHASDFGPOIUYQWE";
    }


    //=================
    // Private Methods
    //=================
    public sealed partial class CryptoService
    {
        /// <summary>
        /// Each character becomes two: the row table character at code mod 17, then the column
        /// table character at code div 17. Example: code 65 gives remainder 14 and quotient 3. A
        /// code of 289 or more makes the quotient 17 or more, past the end of the table; the
        /// exception is logged and null is returned.
        /// </summary>
        private string Encode(string aText)
        {
            StringBuilder _StringBuilder = new StringBuilder();
            try
            {
                for (int _Index = 0; _Index < aText.Length; _Index++)
                {
                    char _CurrentChar = aText[_Index];
                    int _Remainder = _CurrentChar % 17;
                    int _Quotient = _CurrentChar / 17;

                    _StringBuilder.Append(fEncipherRow[_Remainder]);
                    _StringBuilder.Append(fEncipherCol[_Quotient]);
                }

                return _StringBuilder.ToString();
            }
            catch (Exception ex)
            {
                Logs.Emit(SftpEventId.CriticalError, ex, false);
            }

            return null;
        }
        private string Decode(string aText)
        {
            StringBuilder _StringBuilder = new StringBuilder();
            try
            {
                // Walks the text in pairs; an odd last character is ignored.
                for (int _Index = 1; _Index < aText.Length; _Index += 2)
                {
                    char _PreviousChar = aText[_Index - 1];
                    char _CurrentChar = aText[_Index];

                    int _RowIndex = fEncipherRow.IndexOf(_PreviousChar);
                    // Inverse of Encode: row index 14 and column index 3 give 3 * 17 + 14 = 65.
                    int _CharCode = (fEncipherCol.IndexOf(_CurrentChar) * 17) + _RowIndex;

                    _StringBuilder.Append((Char)_CharCode);
                }

                return _StringBuilder.ToString();
            }
            catch (Exception ex)
            {

                Logs.Emit(SftpEventId.CriticalError, ex, false);
            }

            return null;
        }
        /// <summary>
        /// PBKDF2 with SHA-256 and 100000 iterations yields 32 bytes. The same encoded key and salt
        /// always give the same bytes, which is how Decrypt rebuilds the key.
        /// </summary>
        private byte[] DeriveKey(string aEncodedKey, byte[] aSalt)
        {
            using (var _Pbkdf2 = new Rfc2898DeriveBytes(aEncodedKey, aSalt, ITERATIONS, HashAlgorithmName.SHA256))
            {
                return _Pbkdf2.GetBytes(KEY_SIZE);
            }
        }
        /// <summary>
        /// A new 16-byte salt from the system random generator on every call.
        /// </summary>
        private byte[] GenerateRandomSalt()
        {
            byte[] _Salt = new byte[SALT_SIZE];
            using (var _RngCsp = RandomNumberGenerator.Create())
            {
                _RngCsp.GetBytes(_Salt);

                return _Salt;
            }
        }
    }

    //============
    // Encryption
    //============
    public sealed partial class CryptoService
    {
        // AES-256 key derivation parameters
        private const int ITERATIONS = 100000;
        private const int KEY_SIZE = 32; // 256 bits
        private const int SALT_SIZE = 16; // 128 bits
        /// <summary>
        /// Also serves as the AES block length in Decrypt's minimum-length check.
        /// </summary>
        private const int IV_SIZE = 16; // 128 bits

        /// <summary>
        /// Null or empty plain text returns an empty string; so does any exception, after it is
        /// logged.
        /// </summary>
        public string Encrypt(string aKey, string aPlainText)
        {
            if (!string.IsNullOrEmpty(aPlainText))
            {
                string _EncodedKey = Encode(aKey);

                try
                {
                    byte[] _PlainBytes = Encoding.UTF8.GetBytes(aPlainText);

                    // Generate random salt and IV
                    byte[] _Salt = GenerateRandomSalt();
                    // The salt is new on each call, so encrypting the same text twice gives
                    // different output.
                    byte[] _Key = DeriveKey(_EncodedKey, _Salt);

                    using (Aes _Aes = Aes.Create())
                    {
                        _Aes.KeySize = 256;
                        _Aes.BlockSize = 128;
                        _Aes.Mode = CipherMode.CBC;
                        _Aes.Padding = PaddingMode.PKCS7;
                        _Aes.Key = _Key;
                        _Aes.GenerateIV();
                        byte[] _IV = _Aes.IV;

                        using (ICryptoTransform _Encryptor = _Aes.CreateEncryptor())
                        {
                            using (MemoryStream _MemoryStream = new MemoryStream())
                            {
                                // Write salt and IV first (unencrypted but needed for decryption)
                                _MemoryStream.Write(_Salt, 0, _Salt.Length);
                                // The layout is salt in bytes 0-15, then IV in bytes 16-31, then
                                // ciphertext; Decrypt reads them back in this order.
                                _MemoryStream.Write(_IV, 0, _IV.Length);

                                using (CryptoStream _CryptoStream = new CryptoStream(_MemoryStream, _Encryptor, CryptoStreamMode.Write))
                                {
                                    _CryptoStream.Write(_PlainBytes, 0, _PlainBytes.Length);
                                    // Writes the final padded block. PKCS7 always adds padding, so
                                    // 3 UTF-8 bytes become 16 ciphertext bytes.
                                    _CryptoStream.FlushFinalBlock();
                                }

                                // Example: 16 salt + 16 IV + 16 ciphertext bytes make 48 bytes,
                                // which Base64 turns into 64 characters.
                                return Convert.ToBase64String(_MemoryStream.ToArray());
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logs.Emit(SftpEventId.CriticalError, ex, false);
                }
            }

            return string.Empty;
        }

        public string Decrypt(string aKey, string aEncryptedText)
        {
            if (!string.IsNullOrEmpty(aEncryptedText))
            {
                string _EncodedKey = Encode(aKey);

                try
                {
                    byte[] _EncryptedBytes = Convert.FromBase64String(aEncryptedText);

                    // 48 bytes is the least Encrypt can produce, since even a one-byte text pads
                    // to one 16-byte block.
                    if (_EncryptedBytes.Length < SALT_SIZE + IV_SIZE + IV_SIZE) // Salt + IV + minimum 1 block
                        throw new ArgumentException("Invalid encrypted data: insufficient length");

                    // Extract salt, IV, and encrypted data
                    byte[] _Salt = new byte[SALT_SIZE];
                    Array.Copy(_EncryptedBytes, 0, _Salt, 0, SALT_SIZE);

                    byte[] _IV = new byte[IV_SIZE];
                    Array.Copy(_EncryptedBytes, SALT_SIZE, _IV, 0, IV_SIZE);

                    int _EncryptedDataStart = SALT_SIZE + IV_SIZE;
                    int _EncryptedDataLength = _EncryptedBytes.Length - _EncryptedDataStart;
                    byte[] _EncryptedData = new byte[_EncryptedDataLength];
                    Array.Copy(_EncryptedBytes, _EncryptedDataStart, _EncryptedData, 0, _EncryptedDataLength);

                    // Derive key using the same salt
                    byte[] _Key = DeriveKey(_EncodedKey, _Salt);

                    using (Aes _Aes = Aes.Create())
                    {
                        _Aes.KeySize = 256;
                        _Aes.BlockSize = 128;
                        _Aes.Mode = CipherMode.CBC;
                        _Aes.Padding = PaddingMode.PKCS7;
                        _Aes.Key = _Key;
                        // The IV comes from the data rather than from a new random value.
                        _Aes.IV = _IV;

                        using (ICryptoTransform _Decryptor = _Aes.CreateDecryptor())
                        {
                            using (MemoryStream _MemoryStream = new MemoryStream(_EncryptedData))
                            {
                                using (CryptoStream _CryptoStream = new CryptoStream(_MemoryStream, _Decryptor, CryptoStreamMode.Read))
                                {
                                    using (MemoryStream _ResultStream = new MemoryStream())
                                    {
                                        _CryptoStream.CopyTo(_ResultStream);
                                        byte[] _DecryptedBytes = _ResultStream.ToArray();

                                        // Decoded as UTF-8 to match Encrypt.
                                        return Encoding.UTF8.GetString(_DecryptedBytes);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (CryptographicException ex)
                {
                    // A wrong key or damaged ciphertext usually fails the PKCS7 padding check
                    // here. Like every other failure, including bad Base64 and the length check,
                    // it ends with an empty string, the same result as empty input.
                    Logs.Emit(SftpEventId.CriticalError, new Exception("Decryption failed - invalid key or corrupted data", ex), false);
                }
                catch (Exception ex)
                {
                    Logs.Emit(SftpEventId.CriticalError, ex, false);
                }
            }

            return string.Empty;
        }
    }
}
