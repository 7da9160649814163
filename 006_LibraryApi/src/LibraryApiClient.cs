/*
 * Gathers one client per API area behind ILibraryApiClient and supplies a handler that reacts to
 * authorization failures. The constructor builds every client with the same base URL provider and
 * the same error handler. The news client is the exception: it gets its own news URL provider
 * instead. As a result, all these clients report failed requests to one shared
 * IRequestErrorHandler. RequestErrorHandler turns a SendRequestException carrying HTTP 401 into an
 * OnUnauthorizedError event and ignores every other status. Each client property is get-only and
 * is assigned once in the constructor.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Library.Api.Abstract;
using Library.Api.BaseUrl;
using Library.Api.Complaints;
using Library.Api.GptFeatures;
using Library.Api.Models;
using Library.Api.News;
using Library.Api.Purchases;
using Library.Api.Subscriptions;
using Library.Api.Tariffs;
using Library.Api.Users;
using Library.Api.Vendors;
using Library.Api.Update;

namespace Library.Api
{
    public class RequestErrorHandler : IRequestErrorHandler
    {
        public event EventHandler OnUnauthorizedError;

        /// <summary>
        /// Only HttpStatusCode.Unauthorized raises the event; for example, a 404 or 500 passes
        /// through with no effect. The null-conditional invoke makes the call a no-op when nobody
        /// has subscribed.
        /// </summary>
        public void Handle(SendRequestException exception)
        {
            if (exception.StatusCode == HttpStatusCode.Unauthorized)
                OnUnauthorizedError?.Invoke(this, EventArgs.Empty);
        }
    }

    public class LibraryApiClient : ILibraryApiClient
    {
        public Update.IUpdateApi UpdateApi { get; }

        public IUsersApi UsersApi { get; }

        public IModelsApi ModelsApi { get; }

        public Categories.ICategoriesApi CategoriesApi { get; }

        public Collections.ICollectionsApi CollectionsApi { get; }

        public Items.IItemsApi ItemsApi { get; }

        public PersonalItems.IPersonalItemsApi PersonalItemsApi { get; }

        public INewsApi NewsApi { get; }

        public IPurchasesApi PurchasesApi { get; }

        public ISubscriptionsApi SubscriptionsApi { get; }

        public ITariffsApi TariffsApi { get; }

        public IVendorsApi VendorsApi { get; }

        public IComplaintsApi ComplaintsApi { get; }
        
        public UserGroups.IUserGroupsApi UserGroupsApi { get; }
        
        public IGptFeaturesApi GptFeaturesApi { get; }

        public LibraryApiClient(
            IBaseUrlProvider baseUrlProvider,
            IBaseNewsUrlProvider baseNewsUrlProvider,
            IRequestErrorHandler requestErrorHandler)
        {
            // Starts the base URL lookup on the thread pool without awaiting it, so the
            // constructor returns at once. The clients below receive the provider itself, not the
            // looked-up URL.
            Task.Run(baseUrlProvider.GetBaseUrlAsync);
            
            UpdateApi = new UpdateApi(baseUrlProvider, requestErrorHandler);

            UsersApi = new UsersApi(baseUrlProvider, requestErrorHandler);
            ModelsApi = new ModelsApi(baseUrlProvider, requestErrorHandler);
            
            ItemsApi = new Items.ItemsApi(baseUrlProvider, requestErrorHandler);

            PersonalItemsApi = new PersonalItems.PersonalItemsApi(baseUrlProvider, requestErrorHandler);

            // The only client built on baseNewsUrlProvider instead of baseUrlProvider.
            NewsApi = new NewsApi(baseNewsUrlProvider, requestErrorHandler);

            CategoriesApi = new Categories.CategoriesApi(baseUrlProvider, requestErrorHandler);
            CollectionsApi = new Collections.CollectionsApi(baseUrlProvider, requestErrorHandler);

            PurchasesApi = new PurchasesApi(baseUrlProvider, requestErrorHandler);

            SubscriptionsApi = new SubscriptionsApi(baseUrlProvider, requestErrorHandler);
            TariffsApi = new TariffsApi(baseUrlProvider, requestErrorHandler);

            VendorsApi = new VendorsApi(baseUrlProvider, requestErrorHandler);

            ComplaintsApi = new ComplaintsApi(baseUrlProvider, requestErrorHandler);
            
            UserGroupsApi = new UserGroups.UserGroupsApi(baseUrlProvider, requestErrorHandler);
            GptFeaturesApi = new GptFeaturesApi(baseUrlProvider, requestErrorHandler);
        }
    }
}
