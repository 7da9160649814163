using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Library.Infrastructure.Extensions;

namespace Library.Infrastructure
{
    /// <summary>
    /// Предоставляет методы для работы с хэшированием.
    /// </summary>
    public static class CryptoHelper
    {
        /// <summary>
        /// Шаблон для валидации SHA-512.
        /// </summary>
        private const string ShaHexValidationRegex = "^[a-fA-F0-9]{128}$";

        /// <summary>
        /// Посчитать SHA-512 hex сроки.
        /// </summary>
        /// <param name="str">Строка, полученная для хэширования.</param>
        public static string GetShaHash(string str)
        {
            // The text is hashed as UTF-8 and the result is always 128 lowercase hex characters.
            return GetHash(new SHA512Managed(), str);
        }
        
        /// <summary>
        /// Валидирует переданную строку как SHA-512 hex строку.
        /// </summary>
        /// <param name="str">Строка, полученная для валидации.</param>
        public static bool IsShaHashValid(string str)
        {
            // A 64-byte SHA-512 digest at two hex digits per byte gives the 128 characters this
            // pattern expects.
            return Regex.IsMatch(str, ShaHexValidationRegex);
        }

        /// <summary>
        /// Посчитать MD5 hex сроки.
        /// </summary>
        /// <param name="str">Строка, полученная для хэширования.</param>
        public static string GetMD5Hash(string str)
        {
            // MD5 gives 16 bytes, so the result is 32 lowercase hex characters.
            return GetHash(new MD5CryptoServiceProvider(), str);
        }

        /// <summary>
        /// Посчитать MD5 hex сроки.
        /// </summary>
        /// <param name="stream">Файл, полученный для хэширования.</param>
        public static string GetMD5FileHash(Stream stream)
        {
            // Hashes from the stream's current position to its end. The stream is not closed here.
            return GetFileHash(new MD5CryptoServiceProvider(), stream);
        }
        
        /// <summary>
        /// Строку с солью.
        /// </summary>
        private static readonly char[] DefaultSalt = "SALT_PLACEHOLDER_SALT_PLACEHOLDER_SALT_P".ToCharArray();
        
        /// <summary>
        /// Соль xor'ит строку.
        /// </summary>
        /// <param name="sourceString">Строка, полученная для xor.</param>
        /// <param name="saltString">Строка, содержащая соль.</param>
        public static string XorWithSalt(string sourceString, string saltString = null)
        {
            // Null, empty and whitespace-only input yields null, not an empty string.
            if (sourceString.IsNullOrWhiteSpace())
            {
                return null;
            }
            
            // A blank salt falls back to the default salt.
            var salt = saltString.IsNullOrWhiteSpace() ? DefaultSalt : saltString.ToCharArray();
            
            // The output always has the salt's length, so a source longer than the salt yields
            // null. The length is measured before the source is trimmed.
            if ((sourceString.Length > salt.Length))
            {
                return null;
            }
             
            // Only the trimmed source is xor'ed.
            var result = string.Join("",
                CharArrayXorWithSalt(
                    sourceString.Trim().ToCharArray(),
                    salt));
            
            return result.Trim();
        } 

        /// <summary>
        /// Посчитать хэш переданной строки.
        /// </summary>
        /// <param name="algo">Тип алгоритма хэширования.</param>
        /// <param name="str">Строка, полученная для хэширования.</param>
        private static string GetHash(HashAlgorithm algo, string str)
        {
            var sourceBytes = Encoding.UTF8.GetBytes(str);
            var hash = algo.ComputeHash(sourceBytes);

            var stringBuilder = new StringBuilder();
            foreach (var x in hash)
            {
                // "x2" pads each byte to two digits, so 0x0A becomes "0a" and the length stays
                // twice the byte count.
                stringBuilder.Append(x.ToString("x2").ToLower());
            }

            return stringBuilder.ToString();
        }
        
        /// <summary>
        /// Посчитать хэш файла.
        /// </summary>
        /// <param name="algorithm">Тип алгоритма хэширования файлов.</param>
        /// <param name="stream">Поток файла, полученного для хэширования.</param>
        private static string GetFileHash(HashAlgorithm algorithm, Stream stream)
        {
            var hash = algorithm.ComputeHash(stream);

            var stringBuilder = new StringBuilder();
            
            foreach (var @char in hash)
            {
                stringBuilder.Append(@char.ToString("x2").ToLower());
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Соль xor'ит массив символов.
        /// </summary>
        /// <param name="sourceCharArray">Исходный массив символов.</param>
        /// <param name="saltCharArray">Массив символов, содержащий соль.</param>
        private static IEnumerable<char> CharArrayXorWithSalt(IReadOnlyList<char> sourceCharArray,
            IReadOnlyList<char> saltCharArray)
        {
            var result = new char[saltCharArray.Count];

            for (var index = 0; index < saltCharArray.Count; index++)
            {
                // Positions past the end of the source are padded with a space (0x20) before the
                // xor, so every salt character is used. A 3-character source with a 40-character
                // salt gives 40 output characters. 'A' (0x41) xor 'a' (0x61) gives 0x20.
                result[index] = (char)((index < sourceCharArray.Count ? sourceCharArray[index] : 0x20) ^ saltCharArray[index]);
            }
            
            return result;
        }
    }
}
