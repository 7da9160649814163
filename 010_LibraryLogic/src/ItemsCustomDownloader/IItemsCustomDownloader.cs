/*
 * Bulk download contract with two entry points: one takes an explicit collection of item id
 * strings, and the other takes a category with vendor items, author and image filters, and an
 * optional top-popular count. Both share the save path, folder naming, vendor split, unpack and
 * overwrite flags, optional progress reported as loaded and total counts, and cancellation. Both
 * return a list of CategoryDownloadState.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Library.Domain.Models;
using Library.Logic.Network.Models;

namespace Library.Logic.ItemsCustomDownloader
{
    public interface IItemsCustomDownloader
    {
        Task<List<CategoryDownloadState>> DownloadItemsAsync(
            string pathToSave,
            IReadOnlyCollection<string> itemIds,
            bool guidAsFolderName,
            bool splitByVendors,
            bool unpackArchives,
            bool overwrite,
            IProgress<(int countLoaded, int countAll)> progress = null,
            CancellationToken cancellationToken = default);

        Task<List<CategoryDownloadState>> DownloadCategoryAsync(
            string pathToSave,
            CategoryItem categoryItem,
            IReadOnlyCollection<VendorItem> vendorItems,
            bool onlyWithAuthor,
            bool onlyWithoutAdditionalImages,
            int? topPopular,
            bool guidAsFolderName,
            bool splitByVendors,
            bool unpackArchives,
            bool overwrite,
            IProgress<(int countLoaded, int countAll)> progress = null,
            CancellationToken cancellationToken = default);
    }
}
