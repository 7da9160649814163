/*
 * Yields a nullable version number, either asynchronously from a ModelItem or synchronously from
 * raw bytes.
 */
using System.Threading.Tasks;
using Library.Domain.Models;

namespace Library.Logic.MaxVersionParser
{
    public interface IMaxVersionParser
    {
        Task<int?> ParseVersionAsync(ModelItem item);
        int? ParseVersion(byte[] content);
    }
}
