using System.Threading.Tasks;
using Library.Domain.DTO;
using Library.Infrastructure;

namespace Library.Logic.Complaints
{
    /// <summary>
    /// Sends and reads the signed-in user's complaint about an item.
    /// </summary>
    public interface IComplaintProvider
    {
        Task<TryResult> AddAsync(string itemId, ComplaintType type, string description);
        Task<TryResult<ComplaintDto>> GetAsync(string itemId);
    }
}
