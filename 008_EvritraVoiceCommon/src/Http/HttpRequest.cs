using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evritra.Voice.Common.Http
{
    public class HttpResult
    {
        public bool IsSuccess { get; set; }
        public int StatusCode { get; set; }
        public string Content { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// TODO(008): one HTTP request to a URL with the given headers.
    /// </summary>
    public class HttpRequest
    {
        public HttpRequest(string url, Dictionary<string, string> headers) { }
        public Task<HttpResult> GetRequestAsync() { return Task.FromResult<HttpResult>(null); }
        public Task<HttpResult> PostSrtingRequestAsync(string body) { return Task.FromResult<HttpResult>(null); }
        public Task<HttpResult> UploadFilesRequestAsync(List<byte[]> buffers, List<string> paths) { return Task.FromResult<HttpResult>(null); }
    }
}
