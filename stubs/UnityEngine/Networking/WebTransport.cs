// Stand-in for Unity's engine: the HTTP transport under WWW and UnityWebRequest. Requests really go
// out (System.Net.Http, on a background task), but always to this machine: the setting
// UNITY_NET_HOST ("host" or "host:port") replaces every URL's host, and its port when it names one;
// unset, the host becomes 127.0.0.1. Path and query are kept.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>What came back: a status and body, or the error that stopped the request.</summary>
    internal sealed class WebResponse
    {
        public long code = -1;
        public string status;
        public byte[] body;
        public string error;
    }

    internal static class WebTransport
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false })
        {
            Timeout = Timeout.InfiniteTimeSpan
        };

        /// <summary>The URL with its host (and port) replaced by the UNITY_NET_HOST setting.</summary>
        public static Uri Redirect(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https")) return null;
            string setting = Environment.GetEnvironmentVariable("UNITY_NET_HOST");
            UriBuilder builder = new UriBuilder(uri);
            if (string.IsNullOrEmpty(setting))
            {
                builder.Host = "127.0.0.1";
            }
            else
            {
                int colon = setting.LastIndexOf(':');
                int port;
                if (colon > 0 && int.TryParse(setting.Substring(colon + 1), out port))
                {
                    builder.Host = setting.Substring(0, colon);
                    builder.Port = port;
                }
                else
                {
                    builder.Host = setting;
                }
            }
            return builder.Uri;
        }

        /// <summary>Starts the request; the task ends with the response or the error, never faulted.</summary>
        public static Task<WebResponse> Send(string method, string url, byte[] body, Dictionary<string, string> headers,
            int timeoutSeconds, CancellationToken abort)
        {
            Uri target = Redirect(url);
            if (target == null) return Task.FromResult(new WebResponse { error = "Malformed URL" });
            return Task.Run(async () =>
            {
                using (CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(abort))
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), target))
                {
                    if (timeoutSeconds > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
                    if (body != null) request.Content = new ByteArrayContent(body);
                    foreach (KeyValuePair<string, string> header in headers)
                    {
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(header.Key);
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    try
                    {
                        using (HttpResponseMessage response = await client.SendAsync(request, cts.Token))
                        {
                            return new WebResponse
                            {
                                code = (long)response.StatusCode,
                                status = (int)response.StatusCode + " " + response.ReasonPhrase,
                                body = await response.Content.ReadAsByteArrayAsync(cts.Token)
                            };
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        return new WebResponse { error = abort.IsCancellationRequested ? "Request aborted" : "Request timeout" };
                    }
                    catch (HttpRequestException e)
                    {
                        SocketException socket = e.InnerException as SocketException;
                        bool unresolved = socket != null && socket.SocketErrorCode == SocketError.HostNotFound;
                        return new WebResponse { error = unresolved ? "Cannot resolve destination host" : "Cannot connect to destination host" };
                    }
                }
            });
        }

        /// <summary>Form or query escaping as Unity does it: UTF-8, space as '+', others as %XX.</summary>
        public static string Escape(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }
}
