using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Evritra.Voice.Common.Http
{
    /// <summary>
    /// The outcome of one request: the status and body of the reply, or the error when no reply
    /// came.
    /// </summary>
    public class HttpResult
    {
        public bool IsSuccess { get; set; }
        public int StatusCode { get; set; }
        public string Content { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// One HTTP request to a URL, sending the given headers as they are. The reply is returned
    /// whatever its status; a failure to send gives a result with IsSuccess false and the error.
    /// </summary>
    public class HttpRequest
    {
        private static readonly string ClassName = "HttpRequest";

        private static readonly HttpClient _sHttpClient = new HttpClient();

        private readonly string _url;
        private readonly Dictionary<string, string> _headers;

        public HttpRequest(string url, Dictionary<string, string> headers)
        {
            _url = url;
            _headers = headers;
        }

        public async Task<HttpResult> GetRequestAsync()
        {
            Logger.Instance.Info(ClassName, "GetRequestAsync", "Begin");
            var result = await SendAsync(HttpMethod.Get, null);
            Logger.Instance.Info(ClassName, "GetRequestAsync", "End, status={0}", result.StatusCode);
            return result;
        }

        /// <summary>
        /// Posts body as a form-encoded string, the form that the callers' query strings take.
        /// </summary>
        public async Task<HttpResult> PostSrtingRequestAsync(string body)
        {
            Logger.Instance.Info(ClassName, "PostSrtingRequestAsync", "Begin");
            var content = new StringContent(body ?? string.Empty, Encoding.UTF8, "application/x-www-form-urlencoded");
            var result = await SendAsync(HttpMethod.Post, content);
            Logger.Instance.Info(ClassName, "PostSrtingRequestAsync", "End, status={0}", result.StatusCode);
            return result;
        }

        /// <summary>
        /// Posts one multipart/form-data part per buffer, named after the file name of the path at
        /// the same index.
        /// </summary>
        public async Task<HttpResult> UploadFilesRequestAsync(List<byte[]> buffers, List<string> paths)
        {
            Logger.Instance.Info(ClassName, "UploadFilesRequestAsync", "Begin, files={0}", buffers?.Count ?? 0);
            var content = new MultipartFormDataContent();
            for (int i = 0; buffers != null && i < buffers.Count; i++)
            {
                string fileName = Path.GetFileName(paths[i]);
                content.Add(new ByteArrayContent(buffers[i]), fileName, fileName);
            }

            var result = await SendAsync(HttpMethod.Post, content);
            Logger.Instance.Info(ClassName, "UploadFilesRequestAsync", "End, status={0}", result.StatusCode);
            return result;
        }

        private async Task<HttpResult> SendAsync(HttpMethod method, HttpContent content)
        {
            var result = new HttpResult();
            try
            {
                var request = new HttpRequestMessage(method, _url) { Content = content };
                if (_headers != null)
                {
                    foreach (var header in _headers)
                    {
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }

                using (request)
                using (var response = await _sHttpClient.SendAsync(request))
                {
                    result.StatusCode = (int)response.StatusCode;
                    result.IsSuccess = response.IsSuccessStatusCode;
                    result.Content = await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception ex)
            {
                result.IsSuccess = false;
                result.ErrorMessage = ex.Message;
                Logger.Instance.Error(ClassName, "SendAsync", "{0} failed for {1}", _url, ex.Message);
            }
            return result;
        }
    }
}
