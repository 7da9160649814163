/*
 * Lists ProcessModel targets in a TryResult. It drops onto a given ProcessModel either an item,
 * asynchronously with an ItemUseType and a relative path, or a source file, synchronously.
 */
using System.Threading.Tasks;
using Library.Infrastructure;
using Library.Domain.Models;
using Library.Logic.SendToMax.Models;
using Library.Logic.ScriptGenerators.Enums;

namespace Library.Logic.SendToMax
{
    public interface ISendToMaxService
    {
        TryResult<ProcessModel[]> GetMaxProcessModels();
        Task<TryResult> DropItemAsync(ProcessModel process, ItemUseType itemUseType, ModelItem item, string itemSpecifiedRelativeFilePath);
        TryResult DropFile(ProcessModel process, string sourceFile);
    }
}
