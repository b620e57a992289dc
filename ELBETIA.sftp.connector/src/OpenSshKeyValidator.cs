using System;
using System.IO;
using System.Text;
using Renci.SshNet;

namespace ELBETIA.sftp.connector
{
    public static class OpenSshKeyValidator
    {
        /// <summary>
        /// Reads the file and answers valid only when it holds a private key that loads without a
        /// passphrase; the key's text is returned with it.
        /// </summary>
        public static (bool valid, string privateKey) ValidateOpenSshPrivateKey(string aPath)
        {
            try
            {
                string privateKey = File.ReadAllText(aPath);
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(privateKey)))
                {
                    new PrivateKeyFile(stream).Dispose();
                }
                return (true, privateKey);
            }
            catch (Exception)
            {
                return (false, null);
            }
        }
    }
}
