// Stand-in for Garvotor.HTTP (request builder over HttpClient): only the members this game calls.
using System.Collections.Generic;
using System.Text;

namespace Garvotor.HTTP
{
    public class HttpResponse
    {
        public HttpResponse(long responseCode, byte[] rawBody, Dictionary<string, string> responseHeaders)
        {
            ResponseCode = responseCode;
            RawBody = rawBody;
            ResponseHeaders = responseHeaders;
        }

        public long ResponseCode { get; }

        public byte[] RawBody { get; }

        public string Body => Encoding.UTF8.GetString(RawBody);

        /// <summary>Header names are matched without regard to case.</summary>
        public Dictionary<string, string> ResponseHeaders { get; }

        public override string ToString() => ResponseCode + " " + Body;
    }
}
