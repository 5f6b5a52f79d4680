// Stand-in for the ModernHttpClient package (not served here): NativeMessageHandler is an ordinary
// HttpClientHandler that also counts the requests in flight, so that the phone stand-in can wait
// until the work a command started is done.
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
        static int inFlight;

        public static int InFlight => Volatile.Read(ref inFlight);

        // Other work of these stand-ins that the phone must wait for (a download being written).
        internal static void Begin() => Interlocked.Increment(ref inFlight);
        internal static void End() => Interlocked.Decrement(ref inFlight);

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Begin();
            try
            {
                var response = await base.SendAsync(request, cancellationToken);
                if (response.Content != null)
                    await response.Content.LoadIntoBufferAsync();
                return response;
            }
            finally
            {
                End();
            }
        }
    }
}
