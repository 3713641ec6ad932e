/*
 * Performs blocking HTTP GET and POST calls through one HttpClient shared by all instances, with a
 * timeout and a text encoding kept per instance. SendRequest is the single route to the network:
 * it applies the timeout and turns failures into WebException. SendEnsuringSuccess adds a status
 * check. The download and post helpers build requests on top of it and read the body into a file,
 * a string or bytes.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal sealed class WebFetcher
{
    private static HttpClient httpClient;
    private TimeSpan _timeout = TimeSpan.FromSeconds(100);
    private Encoding _encoding = Encoding.UTF8;

    public WebFetcher()
    {
        // The first instance creates the shared client. Its own timeout is infinite, so each
        // call's CancellationTokenSource alone limits how long a call takes.
        if (httpClient == null)
        {
            httpClient = new HttpClient(new HttpClientHandler());
            httpClient.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
        }
    }

    public TimeSpan GetTimeout()
    {
        return _timeout;
    }

    public void SetTimeout(TimeSpan timeout)
    {
        _timeout = timeout;
    }

    public Encoding GetEncoding()
    {
        return _encoding;
    }

    public void SetEncoding(Encoding encoding)
    {
        _encoding = encoding;
    }

    public HttpResponseMessage SendRequest(HttpRequestMessage request)
    {
        // The token goes only to SendAsync, and ResponseHeadersRead completes once the headers
        // arrive. The timeout therefore covers the wait for headers but not the later body read.
        CancellationTokenSource cancellationToken = new CancellationTokenSource(GetTimeout());
        try
        {
            HttpResponseMessage response = httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken.Token).ConfigureAwait(false).GetAwaiter().GetResult();
            return response;
        }
        catch (HttpRequestException ex)
        {
            throw new System.Net.WebException("A network error occurred while request.", ex);
        }
        catch (TaskCanceledException ex)
        {
            // Any cancellation, including the timeout firing, is reported as a timeout.
            throw new System.Net.WebException("A timeout occurred while network request.", ex);
        }
    }

    public HttpResponseMessage SendEnsuringSuccess(HttpRequestMessage request)
    {
        HttpResponseMessage response = SendRequest(request);
        // Any status outside 200–299 becomes a WebException naming the status code, and the
        // response is not returned.
        if (!response.IsSuccessStatusCode)
        {
            System.Net.HttpStatusCode statusCode = response.StatusCode;
            throw new System.Net.WebException("Invalid http response code is " + statusCode.ToString());
        }

        return response;
    }

    public void DownloadToFile(string url, string filePath)
    {
        DownloadToFile(new Uri(url), filePath);
    }

    public void DownloadToFile(Uri url, string filePath)
    {
        using Stream fileStream = File.Create(filePath);
        // The target file is created or truncated before the request is sent, so a failed request
        // still leaves that file in place.
        HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
        SendEnsuringSuccess(request).Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult().CopyTo(fileStream);
    }

    public string DownloadString(string url)
    {
        HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
        // The body is decoded with the configured encoding, not with any charset the response
        // declares.
        return new System.IO.StreamReader(SendEnsuringSuccess(request).Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult(), GetEncoding()).ReadToEnd();
    }

    public byte[] DownloadBytes(string url)
    {
        HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
        HttpResponseMessage response = SendEnsuringSuccess(request);
        using MemoryStream memoryStream = new MemoryStream();
        response.Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult().CopyTo(memoryStream);
        return memoryStream.ToArray();
    }

    public string PostString(string url, string postData)
    {
        HttpRequestMessage request = new HttpRequestMessage()
        {
            Method = HttpMethod.Post,
            RequestUri = new Uri(url),
            Content = new StringContent(postData, GetEncoding())
        };
        // The request body is encoded, and the reply decoded, with the same configured encoding.
        return new System.IO.StreamReader(SendEnsuringSuccess(request).Content.ReadAsStreamAsync().ConfigureAwait(false).GetAwaiter().GetResult(), GetEncoding()).ReadToEnd();
    }
}
