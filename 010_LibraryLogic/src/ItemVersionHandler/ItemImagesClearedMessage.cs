/*
 * A message sent after an item's stored images have been cleared, carrying that item so receivers
 * on the messenger can act on it.
 */
#region Usings
using GalaSoft.MvvmLight.Messaging;
using Library.Domain.Models;
#endregion

namespace Library.Logic.ItemVersionHandler
{
    public class ItemImagesClearedMessage : MessageBase
    {
        #region Public Properties
        public ModelItem Item { get; }
        #endregion

        #region Constructors
        /// <summary>
        ///  Creates an instance of <see cref="ItemImagesClearedMessage"/>.
        /// </summary>
        public ItemImagesClearedMessage(ModelItem item)
        {
            Item = item;
        }
        #endregion
    }
}
