/*
 * Decides whether the machine has working internet access. It first asks the OS whether any
 * network is available, then sends a GET to a probe address, google.com/generate_204 unless
 * another is passed in. Any 2xx status means connected, and every failure is reported as false.
 */
using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;

namespace Library.Infrastructure.Network
{
    /// <summary> Проверка интернет соединения </summary>
    public class NetworkChecker : INetworkChecker, IDisposable
    {
        private readonly HttpClient _httpClient;

        private static readonly Uri GoogleGenerate204Uri = new Uri("http://google.com/generate_204", UriKind.Absolute);

        private readonly Uri _probeUri;

        /// <summary> probeUri: the address asked for a 2xx answer; the default is the outside host. </summary>
        public NetworkChecker(Uri probeUri = null) {
            _httpClient = new HttpClient();
            _probeUri = probeUri ?? GoogleGenerate204Uri;
        }

        /// <inheritdoc />
        public async Task<bool> CheckIsConnectedAsync(TimeSpan timeout, CancellationToken token) {
            try
            {
                if (NetworkInterface.GetIsNetworkAvailable() == false)
                    return false;

                using (var internetCheckCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(token))
                {
                    // The timeout and the caller's token share one linked source, so either one
                    // cancels the request.
                    internetCheckCancellationTokenSource.CancelAfter(timeout);

                    using (var response = await _httpClient.GetAsync(_probeUri, internetCheckCancellationTokenSource.Token).ConfigureAwait(false))
                    {
                        return response.IsSuccessStatusCode;
                    }
                }
            }
            catch
            {
                // Timeouts and cancellation end up here too, so the method returns false instead
                // of throwing OperationCanceledException.
                return false;
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            _httpClient.Dispose();
        }
    }
}
