/*
 * Checks a file against an expected MD5 hash. It opens the file through the injected file
 * provider, hashes the stream, renders the digest as hex and compares it with the given text,
 * ignoring case. Any failure, including a missing file, comes back as a failed TryResult instead
 * of an exception.
 */
using System.Security.Cryptography;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.IO;

namespace Library.Logic.HashSumChecker
{
    public class HashSumChecker : IHashSumChecker
    {
        #region Fields

        private readonly IFileProvider _fileProvider;

        #endregion

        #region ctor

        public HashSumChecker(IFileProvider fileProvider)
        {
            _fileProvider = fileProvider;
        }

        #endregion Ctor

        #region Functions

        public TryResult<bool> CheckFile(string file, string hash)
        {
            try
            {
                if (!_fileProvider.Exists(file))
                {
                    throw new System.IO.FileNotFoundException(file);
                }

                using var md5 = MD5.Create();
                using var inputStream = _fileProvider.OpenRead(file);
                // BitConverter yields dash-separated pairs such as "AB-CD", and stripping the
                // dashes and lowering the letters turns that into "abcd" for the comparison.
                var fileHash = System.BitConverter.ToString(md5.ComputeHash(inputStream))
                    .Replace("-", "").ToLowerInvariant();
                return fileHash.IsEqualsIgnoreCase(hash);
            }
            catch (System.Exception ex)
            {
                return ex.ToFailedTryResult();
            }
        }

        #endregion
    }
}
