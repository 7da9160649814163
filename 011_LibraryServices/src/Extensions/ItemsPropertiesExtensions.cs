/*
 * Copies an items properties response into its DTO one field at a time: the price range, a drop
 * price per item kind, a set of specific item ids, and default vendor and category ids per kind.
 * Nothing is computed or checked here. A property added to both types must also be added to this
 * initializer, or it keeps its default value in the DTO without any error.
 */
using Library.Api.Items.Responses;
using Library.Domain.DTO;

namespace Library.Services.Extensions
{
    public static class ItemsPropertiesExtensions
    {
        public static ItemsPropertiesDto ToDto(this ItemsPropertiesResponse response)
        {
            // Per-kind properties come in groups of four, always in the same model, asset,
            // material, multitexture order, which makes a kind left out of a group easy to spot.
            return new ItemsPropertiesDto
            {
                MinPrice = response.MinPrice,
                MaxPrice = response.MaxPrice,
                ModelItemsDropPrice = response.ModelItemsDropPrice,
                AssetItemsDropPrice = response.AssetItemsDropPrice,
                MaterialItemsDropPrice = response.MaterialItemsDropPrice,
                MultitextureItemsDropPrice = response.MultitextureItemsDropPrice,
                ItemAntivirusId = response.ItemAntivirusId,
                ItemPrunSceneScriptId = response.ItemPrunSceneScriptId,
                Item3DClubScriptId = response.Item3DClubScriptId,
                ItemOnboardingModel1Id = response.ItemOnboardingModel1Id,
                ItemOnboardingModel2Id = response.ItemOnboardingModel2Id,
                ItemTexturesRecoveryScriptId = response.ItemTexturesRecoveryScriptId,
                ModelItemsDefaultVendorId = response.ModelItemsDefaultVendorId,
                AssetItemsDefaultVendorId = response.AssetItemsDefaultVendorId,
                MaterialItemsDefaultVendorId = response.MaterialItemsDefaultVendorId,
                MultitextureItemsDefaultVendorId = response.MultitextureItemsDefaultVendorId,
                ModelItemsDefaultCategoryId = response.ModelItemsDefaultCategoryId,
                AssetItemsDefaultCategoryId = response.AssetItemsDefaultCategoryId,
                MaterialItemsDefaultCategoryId = response.MaterialItemsDefaultCategoryId,
                MultitextureItemsDefaultCategoryId = response.MultitextureItemsDefaultCategoryId
            };
        }
    }
}
