/*
 * Permutes a string's characters and reverses the permutation, interleaving the reversed second
 * and first halves.
 */
using System;
using System.Linq;

namespace Library.Logic.Helpers
{
    public static class EncryptedCodeHelper
    {
        public static string CreateEncryptedCode(string text)
        {
            // Example: "abcd" becomes "dbca", and RestoreReferralCode turns "dbca" back into
            // "abcd".
            return new string(Enumerable.Range(0, text.Length).Select(i => (i % 2 == 0 ? text.Length : text.Length / 2) - i / 2 - 1).Select(i => text[i]).ToArray());
        }
        public static string RestoreReferralCode(string text)
        {
            return new string(Enumerable.Range(0, text.Length).Select(i => i < text.Length / 2 ? (text.Length / 2 - i - 1) * 2 + 1 : (text.Length - i - 1) * 2).Select(i => text[i]).ToArray());
        }
    }

}
