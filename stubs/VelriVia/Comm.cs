// Stand-in for the licensing SDK, which is not part of this source: its communication object,
// which posts the request bytes to the server over HTTP and hands back the reply's bytes.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace VelriVia
{
    public interface ICommunication
    {
        void SendBinaryMessage(byte[] request, out byte[] response);
    }

    public interface IComm : ICommunication, IDisposable
    {
    }

    public static class CommFactory
    {
        public static IComm Create(string uri) => new HttpComm(new Uri(uri));

        sealed class HttpComm : IComm
        {
            static readonly HttpClient Http = new HttpClient();

            readonly Uri _uri;

            public HttpComm(Uri uri)
            {
                _uri = uri;
            }

            public void SendBinaryMessage(byte[] request, out byte[] response)
            {
                var content = new ByteArrayContent(request);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                HttpResponseMessage reply;
                try
                {
                    reply = Http.Send(new HttpRequestMessage(HttpMethod.Post, _uri) { Content = content });
                }
                catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
                {
                    throw new CommException((int)ErrorCode.ERR_SERVER_UNAVAILABLE, e.Message, e);
                }

                using (reply)
                {
                    if (!reply.IsSuccessStatusCode)
                        throw new ServerResponseException((int)reply.StatusCode, reply.ReasonPhrase);

                    response = reply.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                }
            }

            public void Dispose()
            {
            }
        }
    }
}
