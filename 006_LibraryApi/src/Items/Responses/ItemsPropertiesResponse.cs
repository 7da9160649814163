/*
 * Catalogue-wide settings from GetItemsPropertiesAsync, the one IItemsApi call without a token. It
 * gives integer price bounds, then a drop price, default vendor id and default category id for
 * each of four kinds: model, asset, material and multitexture items.
 */
namespace Library.Api.Items.Responses
{
    public class ItemsPropertiesResponse
    {
        public int MinPrice { get; set; }
        public int MaxPrice { get; set; }
        public decimal ModelItemsDropPrice { get; set; }
        public decimal AssetItemsDropPrice { get; set; }
        public decimal MaterialItemsDropPrice { get; set; }
        public decimal MultitextureItemsDropPrice { get; set; }
        /// <summary>
        /// A kind can lack a default vendor or category, so these are nullable.
        /// </summary>
        public int? ModelItemsDefaultVendorId { get; set; }
        public int? AssetItemsDefaultVendorId { get; set; }
        public int? MaterialItemsDefaultVendorId { get; set; }
        public int? MultitextureItemsDefaultVendorId { get; set; }
        public int? ModelItemsDefaultCategoryId { get; set; }
        public int? AssetItemsDefaultCategoryId { get; set; }
        public int? MaterialItemsDefaultCategoryId { get; set; }
        public int? MultitextureItemsDefaultCategoryId { get; set; }
        /// <summary>
        /// Ids of particular items, kept as strings like ItemResponse.Id.
        /// </summary>
        public string ItemAntivirusId { get; set; }
        public string ItemPrunSceneScriptId { get; set; }
        public string Item3DClubScriptId { get; set; }
        public string ItemOnboardingModel1Id { get; set; }
        public string ItemOnboardingModel2Id { get; set; }
        public string ItemTexturesRecoveryScriptId { get; set; }
    }
}
