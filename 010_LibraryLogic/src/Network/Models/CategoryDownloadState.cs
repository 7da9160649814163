/*
 * An immutable record of one item's download outcome: its id, its resulting state, the folder the
 * result went to, and an exception that stays null unless one was passed in.
 */
#region Usings
using System;
using Library.Domain.Models;
#endregion

namespace Library.Logic.Network.Models
{
    public class CategoryDownloadState
    {
        #region Public Properties
        public string ResultFolder { get; }

        public string ItemId { get; }

        public ItemState ItemState { get; }

        public Exception Exception { get; }
        #endregion

        #region Constructors
        /// <summary>
        /// Creates an instance of <see cref="CategoryDownloadState"/>.
        /// </summary>
        public CategoryDownloadState(
            string itemId,
            ItemState itemState,
            string resultFolder,
            Exception exception = default(Exception))
        {
            ItemId = itemId;
            ItemState = itemState;
            ResultFolder = resultFolder;
            Exception = exception;
        }
        #endregion
    }
}
