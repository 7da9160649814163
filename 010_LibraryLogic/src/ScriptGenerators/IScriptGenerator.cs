/*
 * Asynchronously produces a string for a ModelItem, an ItemUseType and a relative file path
 * specified for the item, wrapped in TryResult.
 */
using System.Threading.Tasks;
using Library.Domain.Models;
using Library.Infrastructure;
using Library.Logic.ScriptGenerators.Enums;

namespace Library.Logic.ScriptGenerators
{
    public interface IScriptGenerator
    {
        Task<TryResult<string>> GenerateAsync(
            ModelItem item,
            ItemUseType itemUseType,
            string itemSpecifiedRelativeFilePath);
    }
}
