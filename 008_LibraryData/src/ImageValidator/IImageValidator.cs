/*
 * Declares an asynchronous check of whether a given file's content is an image.
 */
using System.Threading.Tasks;
using Library.Infrastructure;

namespace Library.Data.ImageValidator;

public interface IImageValidator
{
    Task<TryResult<bool>> CheckContentForImageAsync(string file);
}
