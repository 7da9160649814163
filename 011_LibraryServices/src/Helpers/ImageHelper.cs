/*
 * Recognizes image files by extension or by MIME content type, using one shared table of PNG, JPG
 * and JPEG entries. It can find an image file in a directory by its base name, map a content type
 * to an extension, and test a path's extension. All comparisons ignore case. File system access
 * goes through the directory and path providers passed into each call, so the class itself keeps
 * no state beyond the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.IO;

namespace Library.Services.Helpers
{
    public class ImageHelper
    {
        public const int LargeImageHeight = 640;
        public const int SmallImageHeight = 170;

        /// <summary>
        /// Order matters here: TryGetExtension takes the first entry whose content type matches.
        /// For example, image/jpeg maps to .jpg and never to .jpeg.
        /// </summary>
        private static readonly IReadOnlyCollection<ImageExtensionInfo> ImageFileExtensions = [
            new ImageExtensionInfo
            {
                Extension = ".png",
                ContentType = "image/png",
            },
            new ImageExtensionInfo
            {
                Extension = ".jpg",
                ContentType = "image/jpeg",
            },
            new ImageExtensionInfo
            {
                Extension = ".jpeg",
                ContentType = "image/jpeg",
            },
        ];

        /// <summary>
        /// Returns the first image file in the directory whose name without its extension is the
        /// given name, or null when none matches.
        /// </summary>
        public static string? GetImageFilePath(
            IDirectoryProvider directoryProvider,
            IPathProvider pathProvider,
            string filePathWithoutExtension)
        {
            // The file name is taken from the given path, so for a path ending in chair, only
            // files whose base name equals chair are considered.
            var fileName = pathProvider.GetFileName(filePathWithoutExtension);
            // A null directory name stops the search with an ArgumentException instead of listing
            // files.
            var directory = pathProvider.GetDirectoryName(filePathWithoutExtension) ??
                            throw new ArgumentException(
                                $"Invalid directory from {filePathWithoutExtension}");
            // The match ignores case, and which of "chair.png" and "chair.jpg" comes first
            // depends on the order the directory provider returns.
            return directoryProvider
                .GetFiles(directory, "*.*")
                .FirstOrDefault(filePath => pathProvider.GetFileNameWithoutExtension(filePath)
                                                .IsEqualsIgnoreCase(fileName) &&
                                            ImageFileExtensions.Any(info =>
                                                info.Extension.IsEqualsIgnoreCase(
                                                    pathProvider.GetExtension(filePath))));
        }

        /// <summary>
        /// For example, a content type of IMAGE/JPEG matches the second table entry ignoring case,
        /// giving .jpg and true. An unmatched type gives a null extension and false, even though
        /// the out parameter is declared non-nullable.
        /// </summary>
        public static bool TryGetExtension(
            string? contentType,
            out string extension)
        {
            extension = ImageFileExtensions.FirstOrDefault(info => info.ContentType.IsEqualsIgnoreCase(contentType))
                            ?.Extension!;
            // The null-forgiving operator only silences the nullable warning; this is an ordinary
            // null comparison.
            return extension != null!;
        }

        /// <summary>
        /// Only the extension is examined, not the file contents, so photo.JPG counts as an image
        /// whatever the file holds.
        /// </summary>
        public static bool IsImage(
            IPathProvider pathProvider,
            string filePath)
        {
            var imageExtension = pathProvider.GetExtension(filePath);
            return ImageFileExtensions.Any(info => info.Extension.IsEqualsIgnoreCase(imageExtension));
        }

        /// <summary>
        /// Extension and ContentType are declared nullable, but every entry in the table sets both.
        /// </summary>
        private class ImageExtensionInfo
        {
            public string? Extension;
            public string? ContentType;
        }
    }
}
