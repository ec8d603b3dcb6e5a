// Stands in for the Poly asset service: GET /assets/{id} answers an asset's JSON (displayName, authorName, description,
// formats with a "GLTF2" entry whose root.url points back here) and GET /files/{path} serves the files. It serves a
// folder on 127.0.0.1: one subfolder per asset id holding its .gltf or .glb (and the files that uses) and an optional
// info.json {"displayName", "authorName", "description"}. An unknown id or file answers 404.
// Point RunLUA at it with the environment variable POLY_API_URL = Url.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading.Tasks;

public class PolyServer : IDisposable
{
    readonly string folder;
    readonly HttpListener listener = new HttpListener();

    /// <summary>The base address, http://127.0.0.1:port (a free port).</summary>
    public string Url { get; }

    public PolyServer(string folder)
    {
        this.folder = Path.GetFullPath(folder);
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = "http://127.0.0.1:" + port;
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        Task.Run(Serve);
    }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            string[] parts = context.Request.Url.AbsolutePath.TrimStart('/').Split('/', 2);
            string rest = parts.Length == 2 ? Uri.UnescapeDataString(parts[1]) : "";
            byte[] body = null;
            if (parts[0] == "assets" && rest != "") body = Asset(rest);
            else if (parts[0] == "files" && File.Exists(Path.Combine(folder, rest))) body = File.ReadAllBytes(Path.Combine(folder, rest));
            context.Response.StatusCode = body == null ? 404 : 200;
            context.Response.ContentType = parts[0] == "assets" ? "application/json" : "application/octet-stream";
            if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    byte[] Asset(string id)
    {
        string dir = Path.Combine(folder, id);
        if (!Directory.Exists(dir)) return null;
        string infoFile = Path.Combine(dir, "info.json");
        Dictionary<string, string> info = File.Exists(infoFile)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(infoFile)) : new Dictionary<string, string>();
        string model = Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(f => f)
            .FirstOrDefault(f => f.EndsWith(".gltf", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".glb", StringComparison.OrdinalIgnoreCase));
        List<object> formats = new List<object>();
        if (model != null)
            formats.Add(new { formatType = "GLTF2", root = new { relativePath = model, url = Url + "/files/" + Uri.EscapeDataString(id) + "/" + Uri.EscapeDataString(model) } });
        return JsonSerializer.SerializeToUtf8Bytes(new
        {
            name = "assets/" + id,
            displayName = info.GetValueOrDefault("displayName", id),
            authorName = info.GetValueOrDefault("authorName", ""),
            description = info.GetValueOrDefault("description", ""),
            formats
        });
    }

    public void Dispose() { listener.Close(); }
}
