/*
 * Settable result fields for a path check: archive and asset flags, an error text and a
 * duplicate-names flag, with no logic.
 */
namespace Library.Logic.ItemArchiveChecker
{
    public class CheckPathResult
    {
        #region properties

        public bool IsArchive { get; set; }

        public bool IsAsset { get; set; }

        public string Error { get; set; }

        public bool HasDuplicateNames { get; set; }

        #endregion
    }
}
