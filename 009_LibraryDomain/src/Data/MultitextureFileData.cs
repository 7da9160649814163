/*
 * Names one file of a multitexture together with its sort position.
 */
namespace Library.Domain.Data
{
    public class MultitextureFileData
    {
        #region Properties

        public int Sort { get; set; }
        public string FileName { get; set; }

        #endregion
    }
}
