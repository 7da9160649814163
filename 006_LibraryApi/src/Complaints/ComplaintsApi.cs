/*
 * Sends complaint requests for a single item through the request pipeline inherited from ApiBase.
 * Adding a complaint posts its type and description as the body, while reading one issues a
 * body-less GET. Both calls use the same item-scoped route, so only the HTTP method tells them
 * apart.
 */
using System.Threading;
using System.Threading.Tasks;
using Library.Api.Abstract;
using Library.Api.Base;
using Library.Api.BaseUrl;
using Library.Api.Complaints.Requests;
using Library.Api.Complaints.Responses;
using RestSharp;

namespace Library.Api.Complaints
{
    //Хранит в себе инстанс сервиса по работе с Апи
    public class ComplaintsApi : ApiBase, IComplaintsApi
    {
        /// <summary>
        /// Both dependencies go straight to ApiBase, and this class keeps no state of its own.
        /// </summary>
        public ComplaintsApi(IBaseUrlProvider baseUrlProvider, IRequestErrorHandler requestErrorHandler) : base(baseUrlProvider, requestErrorHandler)
        {
        }

        public Task<Response<ComplaintResponse>> AddAsync(
            string itemId,
            int type,
            string description,
            string token = null,
            CancellationToken cancellationToken = default)
        {
            // The item id goes into the path as given, so "42" yields api/v1/complaints/42.
            return SendRequestAsync<Response<ComplaintResponse>>($"api/v1/complaints/{itemId}", Method.Post, token, request =>
            {
                request.AddBody(new ComplaintRequest(
                    type,
                    description
                    ));
            }, cancellationToken);
        }
        
        public Task<Response<ComplaintResponse>> GetAsync(
            string itemId,
            string token = null,
            CancellationToken cancellationToken = default)
        {
            return SendRequestAsync<Response<ComplaintResponse>>($"api/v1/complaints/{itemId}", Method.Get, token, cancellationToken);
        }
    }
}
