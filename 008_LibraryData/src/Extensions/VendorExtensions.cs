/*
 * Copies vendor data between the stored Vendor entity, the server VendorDto and the VendorItem UI
 * model, and each mapping carries the same five fields, including Touches.
 */
using Library.Domain.DTO;
using Library.Domain.Entities;
using Library.Domain.Models;

namespace Library.Data.Extensions;

public static class VendorExtensions
{
    public static VendorItem ToModel(this Vendor item)
    {
        return new VendorItem
        {
            Id = item.Id,
            Name = item.Name,
            EnglishName = item.EnglishName,
            Url = item.Url,
            Touches = item.Touches,
        };
    }

    public static VendorItem ToModel(this VendorDto item)
    {
        return new VendorItem
        {
            Id = item.Id,
            Name = item.Name,
            EnglishName = item.EnglishName,
            Url = item.Url,
            Touches = item.Touches,
        };
    }

    /// <summary>
    /// Used to turn server vendor data into entities for storage, with nothing validated or
    /// defaulted.
    /// </summary>
    public static Vendor ToEntity(this VendorDto item)
    {
        return new Vendor
        {
            Id = item.Id,
            Name = item.Name,
            EnglishName = item.EnglishName,
            Url = item.Url,
            Touches = item.Touches,
        };
    }
}
