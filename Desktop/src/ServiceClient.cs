/*
 * Sends XML requests to a web service and returns the parsed XML reply. A RequestBuilder collects
 * the request element, version numbers, an optional key and any large byte-array attachments.
 * Execute goes through Send, which calls CreateRequest to wrap the element in a versioned root,
 * build the URL and write a plain or multipart POST body. The reply's code attribute is checked;
 * non-success codes go through the ValidateResponse overloads, may be retried once, or raise
 * ServiceFaultException. Acquire and Release count outstanding work and raise Idle when the count
 * drops to zero.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Xml.Linq;

/// <remarks>
/// Class responsible for fetching data from server.
/// </remarks>
public abstract partial class ServiceClient
{
    private string baseUrl;
    private string serviceName;
    private static bool traceEnabled;
    public EventHandler Idle;
    private int busyCount;

    /// <summary>
    /// Runs once per type before first use, and applies the current user's network credentials to
    /// the shared default proxy for every client.
    /// </summary>
    static ServiceClient()
    {
        System.Net.WebRequest.DefaultWebProxy.Credentials = System.Net.CredentialCache.DefaultNetworkCredentials;
    }

    protected int Timeout = 60000;  // Web server timeout time in milliseconds
    protected XElementSerializer Serializer = new NullableValueSerializer();

    /// <summary>
    /// A null server or project leaves the matching field null. The debug flag is static, so it
    /// switches tracing for every instance.
    /// </summary>
    protected ServiceClient(string server, string project, bool debug = false)
    {
        if(server != null)
            SetBaseUrl(server);
        if(project != null)
            SetServiceName(project);
        SetTraceEnabled(debug);
    }

    /// <summary>
    /// Each overload drops arguments and calls the next shorter one, and the base returns false.
    /// Any non-success code therefore throws unless a subclass overrides one overload to return
    /// true. Send calls this six-argument form.
    /// </summary>
    public virtual bool ValidateResponse(string code, string message, XElement element, string url, string expected, string actual)
    {
        return ValidateResponse(code, message, element, url);
    }

    public virtual bool ValidateResponse(string code, string message, XElement element, string url)
    {
        return ValidateResponse(code, message);
    }

    public virtual bool ValidateResponse(string code, string message)
    {
        return false;
    }

    public string GetBaseUrl()
    {
        return baseUrl;
    }

    protected void SetBaseUrl(string value)
    {
        baseUrl = value;
    }

    public string GetServiceName()
    {
        return serviceName;
    }

    protected void SetServiceName(string value)
    {
        serviceName = value;
    }

    public static bool IsTraceEnabled()
    {
        return traceEnabled;
    }

    public static void SetTraceEnabled(bool value)
    {
        traceEnabled = value;
    }

    /// <summary>
    /// Once Release has set the count to -1 after raising Idle, further calls throw, so the idle
    /// state is final.
    /// </summary>
    protected void Acquire()
    {
        if (busyCount < 0)
            throw new Exception(StringResolver.GetString(1490411235));
        Interlocked.Increment(ref busyCount);
    }

    /// <summary>
    /// Calls must pair with Acquire. For example, two Acquire calls followed by two Release calls
    /// move the count 2→1→0, then set it to -1 and raise Idle once. An exception thrown by an Idle
    /// handler is caught and ignored.
    /// </summary>
    protected void Release()
    {
        if (busyCount <= 0)
            throw new InvalidOperationException(StringResolver.GetString(1490411184) + busyCount.ToString() + StringResolver.GetString(1490411094));
        try
        {
            Interlocked.Decrement(ref busyCount);
            if (busyCount == 0 && Idle != null)
            {
                busyCount = -1;
                Idle.Invoke(this, new EventArgs());
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// The builder's attachment store fills only when AddParameter serialized a large byte array,
    /// and that decides between a multipart body and a single body.
    /// </summary>
    protected HttpWebRequest CreateRequest(RequestBuilder request)
    {
        KeyValuePair<string, string> content = BuildRequestContent(request);
        if (request.GetAttachments().Count > 0)
            return CreateRequest(content.Key, content.Value, request.GetAttachments());
        return CreateRequest(content.Key, content.Value);
    }

    protected virtual HttpWebRequest CreateRequest(string url, string body)
    {
        HttpWebRequest request = CreatePostRequest(url);
        // The request stream is disposed before the request is returned, so the body is complete
        // when the caller asks for the response.
        using (Stream stream = request.GetRequestStream())
        {
            WriteBody(stream, body);
        }
        return request;
    }

    protected virtual HttpWebRequest CreateRequest(string url, string body, Dictionary<string, byte[]> attachments)
    {
        string boundary = CreateBoundary();
        HttpWebRequest request = CreatePostRequest(url, boundary);
        using (Stream stream = request.GetRequestStream())
        {
            WriteMultipart(stream, body, attachments, boundary);
        }
        return request;
    }

    /// <summary>
    /// Key is the URL and Value is the XML body. The root gets the major and minor attributes, and
    /// the request element is added as its child. Utf8StringWriter makes the XML declaration say
    /// UTF-8, matching the bytes written later.
    /// </summary>
    private KeyValuePair<string, string> BuildRequestContent(RequestBuilder request)
    {
        XDocument document = new XDocument(new XElement(StringResolver.GetString(1490411131)));
        document.Root.SetAttributeValue(StringResolver.GetString(1490417275), request.Major.ToString());
        document.Root.Add(request.Element);
        document.Root.SetAttributeValue(StringResolver.GetString(1490411123), request.Minor.ToString());
        Utf8StringWriter writer = new Utf8StringWriter();
        document.Save(writer, SaveOptions.DisableFormatting);
        string body = writer.ToString();
        return new KeyValuePair<string, string>(BuildUrl(request), body);
    }

    /// <summary>
    /// For example, base B, service S, element Op and key K give B/S/Op/K. The service segment is
    /// dropped when null, and the key segment when null or whitespace. WithKey has already escaped
    /// the key.
    /// </summary>
    private string BuildUrl(RequestBuilder request)
    {
        StringBuilder builder = new StringBuilder(GetBaseUrl());
        if (GetServiceName() != null)
        {
            builder.Append('/');
            builder.Append(GetServiceName());
        }
        builder.Append('/');
        builder.Append(request.Element.Name);
        if (!string.IsNullOrWhiteSpace(request.GetKey()))
        {
            builder.Append('/');
            builder.Append(request.GetKey());
        }
        return builder.ToString();
    }

    private HttpWebRequest CreatePostRequest(string url)
    {
        HttpWebRequest request = (HttpWebRequest)WebRequest.CreateDefault(new Uri(url));
        request.Timeout = Timeout;
        request.Method = StringResolver.GetString(1490411016);
        request.ContentType = StringResolver.GetString(1490411037);
        return request;
    }

    /// <summary>
    /// Same as the single-body form except that the content type ends with the boundary, so the
    /// server can split the parts.
    /// </summary>
    private HttpWebRequest CreatePostRequest(string url, string boundary)
    {
        HttpWebRequest request = (HttpWebRequest)WebRequest.CreateDefault(new Uri(url));
        request.Timeout = Timeout;
        request.Method = StringResolver.GetString(1490411016);
        request.ContentType = StringResolver.GetString(1490411047) + boundary;
        return request;
    }

    private void WriteBody(Stream stream, string body)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        stream.Write(bytes, 0, bytes.Length);
    }

    /// <summary>
    /// The first part carries the XML body, formatted into the header template. Each attachment
    /// then gets the part-start bytes, a header naming its id twice, its raw bytes and a line
    /// break. The end bytes close the stream.
    /// </summary>
    private void WriteMultipart(Stream stream, string body, Dictionary<string, byte[]> attachments, string boundary)
    {
        string header = string.Format(StringResolver.GetString(1490409922) + boundary + StringResolver.GetString(1490409945), StringResolver.GetString(1490409884), body);
        byte[] headerBytes = Encoding.UTF8.GetBytes(header);
        stream.Write(headerBytes, 0, headerBytes.Length);
        byte[] partStart = Encoding.ASCII.GetBytes(StringResolver.GetString(1490409922) + boundary + StringResolver.GetString(1490418005));
        byte[] end = Encoding.ASCII.GetBytes(StringResolver.GetString(1490409922) + boundary + StringResolver.GetString(1490409922));
        byte[] lineBreak = Encoding.ASCII.GetBytes(StringResolver.GetString(1490418005));
        string partTemplate = StringResolver.GetString(1490409874);
        foreach (KeyValuePair<string, byte[]> attachment in attachments)
        {
            stream.Write(partStart, 0, partStart.Length);
            string partHeader = string.Format(partTemplate, attachment.Key, attachment.Key);
            byte[] partHeaderBytes = Encoding.UTF8.GetBytes(partHeader);
            stream.Write(partHeaderBytes, 0, partHeaderBytes.Length);
            stream.Write(attachment.Value, 0, attachment.Value.Length);
            stream.Write(lineBreak, 0, lineBreak.Length);
        }
        stream.Write(end, 0, end.Length);
    }

    /// <summary>
    /// A new Guid hash gives each request a different boundary suffix.
    /// </summary>
    private string CreateBoundary()
    {
        string prefix = StringResolver.GetString(1490409733);
        int hash = Guid.NewGuid().GetHashCode();
        return prefix + hash.ToString(StringResolver.GetString(1490418501));
    }

    /// <summary>
    /// Allows one retry for the retryable code.
    /// </summary>
    protected virtual XElement Execute(RequestBuilder request)
    {
        return Send(request, true);
    }

    /// <summary>
    /// With tracing on, the same XML is posted a second way, through WebFetcher with an
    /// HttpRequestMessage. The HttpWebRequest built first has its body written but is never sent.
    /// </summary>
    private XElement Send(RequestBuilder request, bool allowRetry)
    {
        XElement response = null;
        try
        {
            HttpWebRequest webRequest = CreateRequest(request);
            if (IsTraceEnabled())
            {
                // The element's Document is the one BuildRequestContent created inside
                // CreateRequest above, so that call must come first.
                string content = request.Element.Document.ToString();
                HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, webRequest.RequestUri);
                message.Content = new StringContent(content, Encoding.UTF8, StringResolver.GetString(1490411037));
                WebFetcher fetcher = new WebFetcher();
                response = XElementSerializer.LoadElement(fetcher.SendEnsuringSuccess(message).Content.ReadAsStreamAsync().GetAwaiter().GetResult());
            }
            else
            {
                using (WebResponse webResponse = webRequest.GetResponse())
                using (Stream stream = webResponse.GetResponseStream())
                {
                    response = XElementSerializer.LoadElement(stream);
                }
            }
        }
        catch (Exception ex)
        {
            WebException webException = ex as WebException;
            string url = BuildUrl(request);
            // Timeouts and connect failures become HttpLoadException. Every other error becomes
            // RequestFailedException, with the WebException status appended when there is one.
            // Both carry the URL.
            if (ex is TimeoutException || webException != null && (webException.Status == WebExceptionStatus.Timeout || webException.Status == WebExceptionStatus.ConnectFailure))
                throw new HttpLoadException(ex.Message, ex, url);
            throw new RequestFailedException(ex.Message + (webException != null ? StringResolver.GetString(1490409746) + webException.Status.ToString() : string.Empty), ex, url);
        }
        // The reply must carry both the code and text attributes; if either is missing, reading
        // .Value throws.
        string code = response.Attribute(StringResolver.GetString(1490409763)).Value;
        string text = response.Attribute(StringResolver.GetString(1490409782)).Value;
        if (code != StringResolver.GetString(1490409672))
        {
            string url = BuildUrl(request);
            var details = ReadDetails(response);
            string expected = details.Item1;
            string actual = details.Item2;
            if (!ValidateResponse(code, text, request.Element, url, expected, actual))
            {
                // Only the one retryable code triggers a retry, and only on the first attempt.
                // PrepareRetry runs, then the request is resent with allowRetry false, so a second
                // failure throws ServiceFaultException.
                if (code == StringResolver.GetString(1490409690) & allowRetry)
                {
                    PrepareRetry();
                    return Send(request, false);
                }
                throw new ServiceFaultException(code, text, request.Element, url, expected, actual);
            }
        }
        return response;
    }

    /// <summary>
    /// Both attributes are optional, and a missing one yields null.
    /// </summary>
    private ValueTuple<string, string> ReadDetails(XElement response)
    {
        string expected = response.Attribute(StringResolver.GetString(1490409702))?.Value;
        string actual = response.Attribute(StringResolver.GetString(1490409714))?.Value;
        return new ValueTuple<string, string>(expected, actual);
    }

    /// <summary>
    /// StringWriter reports UTF-16 by default; overriding Encoding makes XDocument.Save declare
    /// UTF-8.
    /// </summary>
    protected sealed class Utf8StringWriter : StringWriter
    {
        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }
    }

    /// <summary>
    /// Fluent builder: each setter returns the same instance. Element becomes the child of the
    /// versioned root, Major and Minor default to 1, and the key becomes the last URL segment.
    /// </summary>
    protected sealed class RequestBuilder
    {
        public XElement Element;
        public int Major;
        public int Minor;
        private string key;
        /// <summary>
        /// Each builder has its own store, so attachment ids start at zero for each request.
        /// </summary>
        protected AttachmentStore store = new AttachmentStore();

        public RequestBuilder(string name, int major = 1, int minor = 1)
        {
            Element = new XElement(name);
            Major = major;
            Minor = minor;
        }

        public Dictionary<string, byte[]> GetAttachments()
        {
            return store.attachments;
        }

        public string GetKey()
        {
            return key;
        }

        private void SetKey(string value)
        {
            key = value;
        }

        /// <summary>
        /// Serializes the value under Element through the store, which moves byte arrays of 32
        /// bytes or more into attachments.
        /// </summary>
        public RequestBuilder AddParameter<T>(string name, T value)
        {
            store.WriteMember(typeof(T), name, value, Element, null);
            return this;
        }

        /// <summary>
        /// The string, double and float overloads below are chosen over this generic one for
        /// exactly those argument types.
        /// </summary>
        public RequestBuilder SetAttribute<T>(string name, T value)
        {
            // Formattable values use the invariant culture, like the double and float overloads.
            // Other values use their own ToString.
            Element.SetAttributeValue(name, value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture) : value.ToString());
            return this;
        }

        public RequestBuilder WithKey(string value)
        {
            // The key is escaped so it forms a single URL path segment. A null value throws,
            // because Uri.EscapeDataString rejects null.
            SetKey(Uri.EscapeDataString(value));
            return this;
        }

        public RequestBuilder SetAttribute(string name, string value)
        {
            // SetAttributeValue removes an attribute when given null, so null is written as an
            // empty attribute instead.
            Element.SetAttributeValue(name, value ?? string.Empty);
            return this;
        }

        public RequestBuilder SetAttribute(string name, double value)
        {
            // The invariant culture always writes a dot, for example 1.5 rather than 1,5 on
            // machines with a comma decimal separator.
            Element.SetAttributeValue(name, value.ToString(CultureInfo.InvariantCulture));
            return this;
        }

        public RequestBuilder SetAttribute(string name, float value)
        {
            Element.SetAttributeValue(name, value.ToString(CultureInfo.InvariantCulture));
            return this;
        }

        protected sealed class AttachmentStore : NullableValueSerializer
        {
            public Dictionary<string, byte[]> attachments = new Dictionary<string, byte[]>();

            /// <summary>
            /// Arrays under 32 bytes are written inline by the base class. Larger ones are stored
            /// under an id made from a prefix plus the current count, and the attribute holds a
            /// reference prefix plus that id. For example, the third large array gets id
            /// prefix+"2".
            /// </summary>
            protected override void WriteBase64Attribute(XElement element, string name, byte[] data)
            {
                if (data.Length < 32)
                {
                    base.WriteBase64Attribute(element, name, data);
                    return;
                }
                string id = StringResolver.GetString(1490411390) + attachments.Count.ToString();
                element.SetAttributeValue(name, StringResolver.GetString(1490411475) + id);
                attachments[id] = data;
            }
        }
    }

    /// <summary>
    /// Action holds the request URL passed in by Send. ElementText keeps the request XML, and
    /// ToString shows only the code and message.
    /// </summary>
    public sealed class ServiceFaultException : ServiceExceptionBase
    {
        public string Code;
        public string ElementText;
        public string Expected;
        public string Actual;

        public ServiceFaultException(string code, string message, XElement element, string action, string expected = null, string actual = null)
            : base(message, action, null)
        {
            Code = code;
            ElementText = element != null ? element.ToString() : null;
            Expected = expected;
            Actual = actual;
        }

        public override string ToString()
        {
            return StringResolver.GetString(1490411382) + Code + StringResolver.GetString(1490417470) + Message;
        }
    }

    public abstract class ServiceExceptionBase : Exception
    {
        public string Action;

        /// <summary>
        /// Send passes the request URL as action, so handlers can tell which call failed.
        /// </summary>
        public ServiceExceptionBase(string message, string action, Exception inner = null)
            : base(message, inner)
        {
            Action = action;
        }
    }
}
