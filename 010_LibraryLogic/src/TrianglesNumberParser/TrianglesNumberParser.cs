/*
 * Reads a byte buffer as UTF-8 text, line by line, and returns the first whole number that follows
 * "Faces:", or null if no line matches or reading fails.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Library.Infrastructure.Extensions;
using JetBrains.Annotations;

namespace Library.Logic.TrianglesNumberParser
{
    [ExcludeFromCodeCoverage]
    [UsedImplicitly]
    public class TrianglesNumberParser : ITrianglesNumberParser
    {
        #region implemented abstractions
        public int? ParseNumber([NotNull] byte[] content)
        {
            try
            {
                using (var stream = new MemoryStream(content))
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    while (!reader.EndOfStream)
                    {
                        // Only unsigned digits match, with any whitespace allowed after the colon,
                        // so "Faces: 12" yields 12. A digit run too large for int fails TryParse,
                        // and the search then moves on to the next line.
                        var match = Regex.Match(reader.ReadLine().EmptyIfNull(), "Faces:(\\s*)(?<TrianglesNumber>\\d+)");
                        if (match.Success && int.TryParse(match.Groups["TrianglesNumber"].Value, out var number))
                            return number;
                    }

                    return null;
                }
            }
            catch
            {
                // Every exception ends in null, including the one MemoryStream throws when content
                // is null.
                return null;
            }
        }
        #endregion
    }
}
