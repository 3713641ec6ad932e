// Stand-in for the model server (the "BIM proxy" the page hands the desktop with Commands.Init): a small HTTP
// server on 127.0.0.1 answering the calls the desktop makes, in the desktop's own XML protocol (its
// XElementSerializer and DTOs), from the files of a data folder. It hands out no licence label.
// Usage: mono Server.exe <port> <data folder>   (the folder's layout: README, "Stand-ins")
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Desktop.Commands;
using Desktop.RPC;

public static class Server
{
    static readonly XElementSerializer serializer = new NullableValueSerializer();
    static string data;
    static string baseUrl;

    static string S(int id) => StringResolver.GetString(id);

    public static void Main(string[] args)
    {
        data = args[1];
        baseUrl = "http://127.0.0.1:" + int.Parse(args[0]);
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(baseUrl + "/");
        listener.Start();
        Console.WriteLine("Listening on " + baseUrl + ", serving " + Path.GetFullPath(data));
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            ThreadPool.QueueUserWorkItem(_ => Serve(context));
        }
    }

    /// <summary>
    /// A call names its command in the URL and carries it as the element inside the posted envelope.
    /// </summary>
    static readonly Dictionary<string, Func<XElement, (Type, object)>> Calls = new Dictionary<string, Func<XElement, (Type, object)>>
    {
        [S(1490374738)] = call => (typeof(ViewSiteRights), Read<ViewSiteRights>("rights.xml")),
        [S(1490374730)] = call => (typeof(string), File.ReadAllText(Path.Combine(data, "name.txt")).Trim()),
        [S(1490380514)] = call => Context(Read<Response3DContext>(Path.Combine("contexts", Arg<string>(call, 1490380529) + ".xml"))),
        [S(1490380392)] = call => Context(Contexts().First(c => c.BuildingID == Arg<int>(call, 1490386141))),
        [S(1490380300)] = call => Context(Contexts().First(c => c.BuildingModelID == Arg<int>(call, 1490386842))),
        [S(1490381302)] = call => (typeof(List<ViewElement>), Read<List<ViewElement>>(Path.Combine("elements", Arg<string>(call, 1490380529) + ".xml"))),
        [S(1490382011)] = call => (typeof(byte[]), File.ReadAllBytes(Path.Combine(data, "filters", Arg<string>(call, 1490380529)))),
        [S(1490386486)] = call => (typeof(List<ViewBuildingModelLight>), Read<List<ViewBuildingModelLight>>(Path.Combine("lights", Arg<int>(call, 1490386604) + ".xml"))),
        [S(1490375857)] = call => (typeof(List<ViewModelCache>), Arg<List<int>>(call, 1490375764).Select(id => Read<ViewModelCache>(Path.Combine("caches", id + ".xml"))).ToList()),
        [S(1490386156)] = call => (typeof(ViewBuilding), Read<ViewBuilding>(Path.Combine("buildings", Arg<int>(call, 1490386141) + ".xml"))),
        [S(1490385505)] = call => (typeof(ViewBuildingTransform), Read<ViewBuildingTransform>(Path.Combine("transforms", Arg<int>(call, 1490386923) + ".xml"))),
        [S(1490385414)] = call => (typeof(List<ViewBuildingTransform>), Read<List<ViewBuildingTransform>>(Path.Combine("sitetransforms", Arg<int>(call, 1490386218) + ".xml"))),
        [S(1490380565)] = call => CaptureGroups(Read<List<ViewCaptureGroup>>(Path.Combine("capturegroups", Arg<int>(call, 1490380212) + ".xml"))),
    };

    static void Serve(HttpListenerContext context)
    {
        try
        {
            // Calls are posted; the desktop names the method with a hidden string, so anything but a GET is a call.
            if (context.Request.HttpMethod != "GET")
                Answer(context);
            else
                SendFile(context);
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine(ex);
        }
        finally
        {
            context.Response.Close();
        }
    }

    /// <summary>
    /// Checks the token and site right every call carries, runs the call and answers with the code and text
    /// attributes and the result: an unknown id gives the service-error code, a bad token the code on which
    /// the desktop saves its settings.
    /// </summary>
    static void Answer(HttpListenerContext context)
    {
        XElement call;
        using (Stream body = context.Request.InputStream)
            call = XElementSerializer.LoadElement(body).Elements().First();
        XElement reply = new XElement(call.Name);
        string code = S(1490409672);
        string text = string.Empty;
        ViewSiteRights rights = Read<ViewSiteRights>("rights.xml");
        if (Arg<string>(call, 1490383551) != File.ReadAllText(Path.Combine(data, "token.txt")).Trim() || Arg<int>(call, 1490383540) != rights.ID)
        {
            code = S(1490391736);
            text = "The token or site right is not valid.";
        }
        else if (!Calls.TryGetValue(call.Name.LocalName, out Func<XElement, (Type, object)> run))
        {
            code = S(1490391644);
            text = "Unknown call " + call.Name.LocalName + ".";
        }
        else
        {
            try
            {
                (Type type, object value) = run(call);
                serializer.WriteMember(type, S(1490386369), value, reply, null);
            }
            catch (Exception ex) when (ex is FileNotFoundException || ex is DirectoryNotFoundException || ex is InvalidOperationException)
            {
                code = S(1490391644);
                text = "Unknown id.";
            }
        }
        reply.SetAttributeValue(S(1490409763), code);
        reply.SetAttributeValue(S(1490409782), text);
        byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString(SaveOptions.DisableFormatting));
        context.Response.ContentType = "text/xml; charset=utf-8";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
    }

    static T Arg<T>(XElement call, int name)
    {
        return (T)serializer.Deserialize(typeof(T), S(name), XElementSerializer.GetDbNull(), call, call.Name.LocalName, null);
    }

    static T Read<T>(string file)
    {
        using (Stream stream = File.OpenRead(Path.Combine(data, file)))
            return (T)serializer.Deserialize(typeof(T), "value", XElementSerializer.GetDbNull(), XElementSerializer.LoadElement(stream), "file", null);
    }

    static IEnumerable<Response3DContext> Contexts()
    {
        return Directory.GetFiles(Path.Combine(data, "contexts"), "*.xml").Select(file => Read<Response3DContext>(Path.Combine("contexts", Path.GetFileName(file))));
    }

    /// <summary>
    /// A context as sent: each model's Path is its descriptor's URL here, and its package size that of its
    /// package file.
    /// </summary>
    static (Type, object) Context(Response3DContext context)
    {
        foreach (Response3DContextModel model in context.Models ?? new List<Response3DContextModel>())
        {
            model.Path = DescriptorUrl(model.BaseModelID);
            model.DC4Size = (int)new FileInfo(PackageFile(model.BaseModelID)).Length;
        }
        return (typeof(Response3DContext), context);
    }

    /// <summary>
    /// A site's capture groups as sent: each element's CachePath, a folder under the data folder, is its URL here.
    /// </summary>
    static (Type, object) CaptureGroups(List<ViewCaptureGroup> groups)
    {
        foreach (ViewCaptureElement element in groups.SelectMany(group => group.CaptureElements))
            element.CachePath = baseUrl + "/" + element.CachePath;
        return (typeof(List<ViewCaptureGroup>), groups);
    }

    static string DescriptorUrl(int model) => baseUrl + "/models/" + model + S(1490412803) + "model";

    // The desktop looks for the package beside the descriptor (DownloadBatch).
    static string PackageUrl(int model) => DescriptorUrl(model).Substring(0, DescriptorUrl(model).LastIndexOf(S(1490412803)) + 1) + S(1490389892);

    static string PackageFile(int model) => Path.Combine(data, "packages", model + ".7z");

    /// <summary>
    /// A model's descriptor (an element with no licence label) or its package, in ranges when asked; a point
    /// cloud's files as they lie in the data folder.
    /// </summary>
    static void SendFile(HttpListenerContext context)
    {
        string url = baseUrl + context.Request.Url.AbsolutePath;
        string cloudFile = Path.Combine(data, context.Request.Url.AbsolutePath.TrimStart('/'));
        if (url.StartsWith(baseUrl + "/pointclouds/") && File.Exists(cloudFile))
        {
            byte[] cloud = File.ReadAllBytes(cloudFile);
            context.Response.OutputStream.Write(cloud, 0, cloud.Length);
            return;
        }
        string digits = new string(url.Substring(Math.Min(url.Length, (baseUrl + "/models/").Length)).TakeWhile(char.IsDigit).ToArray());
        if (!url.StartsWith(baseUrl + "/models/") || digits.Length == 0)
        {
            context.Response.StatusCode = 404;
            return;
        }
        int model = int.Parse(digits);
        byte[] bytes;
        if (url == DescriptorUrl(model))
            bytes = Encoding.UTF8.GetBytes(new XElement(S(1490415848)).ToString());
        else if (url == PackageUrl(model) && File.Exists(PackageFile(model)))
            bytes = File.ReadAllBytes(PackageFile(model));
        else
        {
            context.Response.StatusCode = 404;
            return;
        }
        string range = context.Request.Headers["Range"];
        if (range != null && range.StartsWith("bytes="))
        {
            string[] bounds = range.Substring(6).Split('-');
            long start = long.Parse(bounds[0]);
            long end = bounds[1].Length > 0 ? Math.Min(long.Parse(bounds[1]), bytes.Length - 1) : bytes.Length - 1;
            context.Response.StatusCode = 206;
            context.Response.AddHeader("Content-Range", "bytes " + start + "-" + end + "/" + bytes.Length);
            bytes = bytes.Skip((int)start).Take((int)(end - start + 1)).ToArray();
        }
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
    }
}
