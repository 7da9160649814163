/*
 * Copies a vendor from the vendors API response into the domain vendor DTO field by field, with no
 * conversion. VendorsService applies it to each vendor it returns.
 */
using Library.Api.Vendors.Responses;
using Library.Domain.DTO;

namespace Library.Services.Extensions
{
    public static class VendorExtensions
    {
        public static VendorDto ToDto(this VendorResponse vendor)
        {
            return new VendorDto
            {
                Id = vendor.Id,
                Name = vendor.Name,
                EnglishName = vendor.EnglishName,
                Url = vendor.Url,
                Touches = vendor.Touches
            };
        }
    }
}
