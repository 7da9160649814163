/*
 * Gathers fifteen properties, one per API area, so a caller holding one client reaches the update,
 * user, model, category, collection, item, personal item, news, purchase, subscription, tariff,
 * vendor, complaint, user group and text-generation APIs. Some property types are
 * namespace-qualified because their namespaces are not imported.
 */
using Library.Api.Complaints;
using Library.Api.GptFeatures;
using Library.Api.Models;
using Library.Api.News;
using Library.Api.Purchases;
using Library.Api.Subscriptions;
using Library.Api.Tariffs;
using Library.Api.Users;
using Library.Api.Vendors;

namespace Library.Api
{
    /// <summary>
    /// Every API of the catalogue server, built on one pair of address providers.
    /// </summary>
    public interface ILibraryApiClient
    {
        Update.IUpdateApi UpdateApi { get; }
        IUsersApi UsersApi { get; }
        IModelsApi ModelsApi { get; }
        Categories.ICategoriesApi CategoriesApi { get; }
        Collections.ICollectionsApi CollectionsApi { get; }
        Items.IItemsApi ItemsApi { get; }
        PersonalItems.IPersonalItemsApi PersonalItemsApi { get; }
        INewsApi NewsApi { get; }
        IPurchasesApi PurchasesApi { get; }
        ISubscriptionsApi SubscriptionsApi { get; }
        ITariffsApi TariffsApi { get; }
        IVendorsApi VendorsApi { get; }
        IComplaintsApi ComplaintsApi { get; }
        UserGroups.IUserGroupsApi UserGroupsApi { get; }
        IGptFeaturesApi GptFeaturesApi { get; }
    }
}
