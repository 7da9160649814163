/*
 * Narrows a list of model items to what the given application mode shows, falling back to the mode
 * held by the application mode provider when none is passed. Most modes filter on item fields
 * alone, but MyItems also fetches active purchases from the subscription provider. The returned
 * sequences are lazy LINQ queries, so the items are tested only when the caller enumerates them.
 */
using System.Linq;
using Library.Domain.Models;
using Library.Logic.ApplicationMode;
using Library.Logic.Subscriptions;

namespace Library.Logic.ItemsApplicationModeApplyer
{
    public class ItemsApplicationModeApplyer : IItemsApplicationModeApplyer
    {
        #region fields

        private readonly ISubscriptionProvider _subscriptionProvider;
        private readonly IApplicationModeProvider _applicationModeProvider;

        #endregion

        #region constructors

        public ItemsApplicationModeApplyer(ISubscriptionProvider subscriptionProvider, IApplicationModeProvider applicationModeProvider)
        {
            _subscriptionProvider = subscriptionProvider;
            _applicationModeProvider = applicationModeProvider;
        }

        #endregion

        #region methods

        public async System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<ModelItem>> ApplyApplicationModeAsync(
            System.Collections.Generic.IEnumerable<ModelItem> items,
            ApplicationModeType? applicationMode = null)
        {
            switch (applicationMode ?? _applicationModeProvider.ApplicationMode)
            {
                case ApplicationModeType.Mode2D:
                    // Keeps active items that are assets, images, or models with at least one
                    // additional image, and drops paid ones. A model whose AdditionalImages is
                    // null fails, because null == true is false.
                    return items
                        .Where(c => c.ActiveStatus == ItemActiveStatus.Active)
                        .Where(c =>
                            (c.Type == ItemType.Asset ||
                            c.Type == ItemType.Image ||
                            c.Type == ItemType.Model && c.AdditionalImages?.Any() == true) &&
                            c.AccessStatus != ItemAccessStatus.Paid);

                case ApplicationModeType.Mode3D:
                    return items
                        .Where(c => c.ActiveStatus == ItemActiveStatus.Active);

                case ApplicationModeType.MyItems:
                    var activePurchases = await _subscriptionProvider.GetActivePurchasesAsync().ConfigureAwait(false);
                    // If the purchases can't be fetched, only owned items remain instead of the
                    // call failing.
                    if (activePurchases.IsFaulted)
                    {
                        return items
                            .Where(c => c.IsOwned);
                    }
                    // Unlike the other modes, this one ignores ActiveStatus and keeps owned items
                    // plus any item whose Id matches an active purchase.
                    return items
                        .Where(c => c.IsOwned ||
                                    activePurchases.Value.Any(purchase => purchase.ItemId == c.Id));

                case ApplicationModeType.Moderation:
                    return items
                        .Where(c => c.ActiveStatus == ItemActiveStatus.OnModeration);

                default:
                    throw new System.ArgumentOutOfRangeException(nameof(applicationMode), applicationMode, string.Empty);
            }
        }

        #endregion
    }
}
