/*
 * Computes MD5 hashes: of raw bytes, returned as a hex string, or of a string's UTF-8 bytes,
 * returned as raw bytes. Each call creates and disposes its own MD5 instance.
 */
namespace Library.Services.CryptHelper
{
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    ///     MD5 hashes as lower-case hex, the form the server sends item hashes in.
    /// </summary>
    public class CryptHelper : ICryptHelper
    {
        #region ICryptHelper

        public string CalcHash(byte[] content)
        {
            using var md5 = MD5.Create();
            return ArrayToString(md5.ComputeHash(content));
        }

        public byte[] HashString(string input)
        {
            using var md5 = MD5.Create();
            return md5.ComputeHash(Encoding.UTF8.GetBytes(input));
        }

        public string ArrayToString(byte[] array)
        {
            // "x2" gives two lowercase digits per byte, e.g. 10 → "0a", so a 16-byte MD5 becomes
            // 32 characters.
            return string.Concat(array.Select(b => b.ToString("x2")));
        }

        #endregion
    }
}
