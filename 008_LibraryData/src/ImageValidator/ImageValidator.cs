/*
 * Reads up to the first eight bytes of a file and reports whether they begin with one of the known
 * image signatures. Open and read errors come back as a failed result instead of an exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.IO;

namespace Library.Data.ImageValidator;

/// <summary>
/// Tells PNG and JPEG files by their leading bytes.
/// </summary>
public class ImageValidator : IImageValidator
{
    private static readonly byte[][] Signatures =
    {
        new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A },
        new byte[] { 0xFF, 0xD8, 0xFF },
    };

    private readonly IFileProvider _fileProvider;

    public ImageValidator(IFileProvider fileProvider)
    {
        _fileProvider = fileProvider;
    }

    public async Task<TryResult<bool>> CheckContentForImageAsync(string file)
    {
        try
        {
            // Eight bytes are enough for the longest signature.
            var head = new byte[8];
            int length;
            using (var stream = _fileProvider.OpenRead(file))
            {
                length = await stream.ReadAsync(head, 0, head.Length).ConfigureAwait(false);
            }

            // The length check keeps short files from matching on unread buffer bytes; for
            // example, a two-byte file matches no signature.
            return Signatures.Any(signature => length >= signature.Length && head.Take(signature.Length).SequenceEqual(signature));
        }
        catch (Exception exception)
        {
            return exception.ToFailedTryResult<bool>();
        }
    }
}
