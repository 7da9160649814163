using System;
using Pri.LongPath;
using SevenZip;

namespace Library._3dsMax.Logic
{
	/// <summary>
	/// This class works with 7-Zip library
	/// </summary>
	public class SevenZCompressor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SevenZCompressor"/> class.
		/// </summary>
		public SevenZCompressor(string dllPath)
		{
			if (!File.Exists(dllPath))
			{
				throw new Exception("7Zip DLL not found by specified path.");
			}

			// The library path is set on a static setter, so it affects every SevenZipSharp
			// instance in the process.
			SevenZipCompressor.SetLibraryPath(dllPath);
		}

		/// <summary>
		/// Compress string "sourceFolder" to archive
		/// </summary>
		/// <param name="sourceFolder">Source folder for compress</param>
		/// <param name="targetPath">Target path for archive</param>
		/// <returns>Return "OK" status if success</returns>
		public string Compress(string sourceFolder, string targetPath)
		{
			// Failures are reported as status strings rather than exceptions. Callers compare the
			// result against "OK".
			if (!Directory.Exists(sourceFolder))
			{
				return "Source directory not exist";
			}

			var compressor = new SevenZipCompressor
			{
				CompressionLevel = CompressionLevel.Normal,
				CompressionMethod = CompressionMethod.Lzma2,
				PreserveDirectoryRoot = true
			};
			compressor
				.CompressDirectory(sourceFolder, targetPath, string.Empty, "*", true);

			// Success is judged only by the target file existing afterwards.
			if (!File.Exists(targetPath))
			{
				return "Cant't create archive";
			}

			return "OK";
        }
        
        /// <summary>
        /// Unpack archive "sourceFile" to "targetFolder"
        /// </summary>
        /// <param name="targetFolder">Folder for unpacking</param>
        /// <param name="sourceFile">Source archive file</param>
        /// <param name="preserveDirs">Use folder structure from archive</param>
        /// <returns>Return "OK" status if success</returns>
        public string Unpack(string targetFolder, string sourceFile, bool preserveDirs)
        {
            if (!File.Exists(sourceFile) || !Directory.Exists(targetFolder))
            {
                return "Target directory or source file does not exist";
            }

            SevenZipExtractor extractor = null;
            var fileWithChangedExtension = string.Empty;
            try
            {
                // The format is detected from the file content, not from its extension.
                extractor = new SevenZipExtractor(sourceFile);
                var archiveFormat = extractor.Format;
                var expectedExtension = (archiveFormat == InArchiveFormat.SevenZip) ? ".7z" : 
                    (archiveFormat == InArchiveFormat.Zip) ? ".zip" : 
                    (archiveFormat == InArchiveFormat.Rar || archiveFormat == InArchiveFormat.Rar4) ? ".rar" :
                    null;

                var needsRename = expectedExtension != null && !expectedExtension.Equals(Path.GetExtension(sourceFile), StringComparison.OrdinalIgnoreCase);

                if (needsRename)
                {
                    // The extractor is disposed before the move so that the source file is no
                    // longer held open.
                    extractor.Dispose();
                    fileWithChangedExtension = Path.ChangeExtension(sourceFile, expectedExtension);
                    File.Move(sourceFile, fileWithChangedExtension);
                    extractor = new SevenZipExtractor(fileWithChangedExtension);
                }

                string result;
                if (!extractor.Check())
                {
                    result = "CheckFaild";
                }
                else
                {
                    extractor.PreserveDirectoryStructure = preserveDirs;
                    extractor.ExtractArchive(targetFolder);
                    result = "OK";
                }

                extractor.Dispose();
                
                // Restores the caller's original file name.
                if (needsRename)
                {
                    File.Move(fileWithChangedExtension, sourceFile);
                }

                return result;
            }
            catch (Exception e)
            {
                // Any exception is returned as its full text rather than rethrown; a renamed
                // archive gets its name back first.
                extractor?.Dispose();
                if (File.Exists(fileWithChangedExtension) && !File.Exists(sourceFile))
                {
                    File.Move(fileWithChangedExtension, sourceFile);
                }

                return e.ToString();
            }
        }

		/// <summary>
		/// Check is archive file supported
		/// </summary>
		/// <param name="archiveFile">Source archive file</param>
		/// <returns>Return true if 7Zip can work with file</returns>
		public bool CheckArchive(string archiveFile)
		{
			// Opening or checking an unsupported file may throw instead of returning false.
			using (var extractor = new SevenZipExtractor(archiveFile))
			{
				return extractor.Check();
			}
		}
	}
}
