/*
 * Wraps the array of MultitextureFileData entries, which is null until set.
 */
namespace Library.Domain.Data
{
    public class MultitextureFilesData
    {
        #region Properties

        public MultitextureFileData[] FilesData { get; set; }

        #endregion
    }
}
