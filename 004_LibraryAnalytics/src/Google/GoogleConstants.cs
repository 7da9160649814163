/*
 * Groups Google analytics event names into nested enums by area; the Enum-typed overloads of
 * IGoogleTracker accept any of these members directly.
 */
namespace Library.Analytics.Google
{
    public static class GoogleConstants
    {
        /// <summary>
        /// None of these enums set explicit values, so each member's underlying number follows its
        /// declared position; inserting or reordering members changes the numbers of every member
        /// after it.
        /// </summary>
        public enum AppStart
        {
            Exit,
            Start,
        }

        public enum Application
        {
            /// <summary>
            /// The leading underscore is required because a C# identifier cannot begin with a
            /// digit.
            /// </summary>
            _3dsMax2018,
            CloseUpdateDialog,
            Elasticsearch,
            InstallUpdate,
            ShowNewsDialog,
            ShowUpdateDialog,
            /// <summary>
            /// Sits after the alphabetical run above; since values are positional, adding members
            /// at the end leaves the numbers of earlier members unchanged.
            /// </summary>
            DownloadUpdate
        }

        public enum Collections
        {
            Open,
            AddItem,
            AddItemToFixed,
            AddShare,
            AddAccess,
            AddCopy,
            CreateCollection
        }

        public enum Downloads
        {
            HalfOfTotalLimitReached,
            MinuteLimitReached,
            TotalLimitReached
        }

        /// <summary>
        /// The largest group, covering account, checkout, purchase, onboarding and view-switching
        /// actions inside the app.
        /// </summary>
        public enum InApp
        {
            AccountCreation,
            CheckOutCancelled,
            CheckOutCompleted,
            CheckOutStarted,
            InviteFriendLinkCopied,
            OnboardingSkip,
            OnboardingSuccessfully,
            OpenUserCabinet,
            OpenUserTransactions,
            PurchaseCancelled,
            PurchaseCompleted,
            PurchaseStarted,
            RecurrentPayDisabled,
            RecurrentPayEnabled,
            ShowBonuses,
            ShowCheckoutDialog,
            ShowCollectionExportDialog,
            ShowPurchaseDialog,
            ShowSearchDraftArchives,
            ShowTrialEnded,
            ShowUploadDraftsQueue,
            SwitchTo2DMode,
            SwitchTo3DMode,
            SwitchToModeration,
            SwitchToMyItems,
            UserEmailConfirmed,
            UserLogin,
            UserRegistered,
            UserSessionStarted
        }

        /// <summary>
        /// Most item actions come in pairs for shared and personal items, for example DeleteItem
        /// and DeletePersonalItem.
        /// </summary>
        public enum Models
        {
            AddCopyPersonalItem,
            AddSharePersonalItem,
            CreateItem,
            CreatePersonalItem,
            DeleteItem,
            DeletePersonalItem,
            DownloadItem,
            DownloadPersonalItem,
            DropItem,
            DropItemImage,
            DropPersonalItem,
            DropPersonalItemImage,
            FirstDrop,
            ItemUrlClick,
            OpenItemLink,
            ShowItemDialog,
            ShowPersonalItemDialog,
            StorageIsFull,
            UpdateItem,
            UpdatePersonalItem,
            VendorUrlClick,
        }
    }
}
