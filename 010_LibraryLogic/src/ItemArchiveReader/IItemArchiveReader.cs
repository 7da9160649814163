/*
 * Asynchronously returns the main item file of an archive as bytes, given the ItemType.
 */
using System.Threading.Tasks;
using Library.Domain.Models;

namespace Library.Logic.ItemArchiveReader
{
    public interface IItemArchiveReader
    {
        Task<byte[]> GetMainItemFileAsync(ItemType type, string archivePath);
    }
}
