/*
 * The contract for filing a complaint about an item, with a numeric type and free text, and for
 * reading it back by item id.
 */
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Base;
using Library.Api.Complaints.Requests;
using Library.Api.Complaints.Responses;

namespace Library.Api.Complaints
{
    public interface IComplaintsApi
    {
        Task<Response<ComplaintResponse>> AddAsync(string itemId, int type, string description, string token = null, CancellationToken cancellationToken = default);
        Task<Response<ComplaintResponse>> GetAsync(string itemId, string token = null, CancellationToken cancellationToken = default);
    }
}
