// Stand-in for the game's HTTP server: Kestrel on 127.0.0.1. It decodes and logs each request and answers with
// the file <data>/<area>/<service>.json that whoever runs it wrote; it computes nothing. A missing file is a 404.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BoardGamePlayer
{
    public class ServerRequest
    {
        public string Area;
        public string Service;
        public JToken Body;

        public override string ToString()
        {
            return Area + "/" + Service + " " + (Body == null ? "" : Body.ToString(Formatting.None));
        }
    }

    public sealed class GameServer : IDisposable
    {
        readonly WebApplication app;

        public string DataFolder { get; }
        public int Port { get; }
        public string Proxy { get { return "http://127.0.0.1:" + Port; } }
        public ConcurrentQueue<ServerRequest> Requests { get; } = new ConcurrentQueue<ServerRequest>();
        public event Action<ServerRequest> Received;

        public GameServer(string dataFolder, int port = 0)
        {
            DataFolder = Path.GetFullPath(dataFolder);
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
            app = builder.Build();
            app.Run(Handle);
            app.StartAsync().GetAwaiter().GetResult();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            Port = new Uri(address).Port;
        }

        async Task Handle(HttpContext context)
        {
            HttpRequest request = context.Request;
            string host = request.Host.Host;
            string path = request.Path.Value.TrimStart('/');
            string body = await new StreamReader(request.Body, Encoding.UTF8).ReadToEndAsync();
            string area;
            string service;
            JToken decoded;
            if (path.StartsWith("waoapi/"))
            {
                area = "waoapi";
                service = path.Substring(area.Length + 1);
                decoded = request.ContentType?.StartsWith("application/x-www-form-urlencoded") == true
                    ? Form(body) : ParseJson(DESEncrypt.Decrypt(Uri.UnescapeDataString(body)));
            }
            else if (path.StartsWith("gangsdk/api/friend/"))
            {
                area = "gangsdk";
                service = path.Substring("gangsdk/api/friend/".Length);
                decoded = ParseJson(DESEncrypt.GangsdkDecrypt(QueryHelpers.ParseQuery(body).GetValueOrDefault("json").ToString()));
            }
            else if (path.StartsWith("BoardGame/") || path.StartsWith("mns/"))
            {
                area = path.Substring(0, path.IndexOf('/'));
                service = path.Substring(area.Length + 1);
                decoded = Form(body);
            }
            else
            {
                Log(new ServerRequest { Area = "static", Service = host + "/" + path });
                string file = Path.Combine(DataFolder, "static", host, path);
                if (!File.Exists(file))
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                await context.Response.Body.WriteAsync(File.ReadAllBytes(file));
                return;
            }

            Log(new ServerRequest { Area = area, Service = service, Body = decoded });
            string answerFile = Path.Combine(DataFolder, area, service + ".json");
            if (!File.Exists(answerFile))
            {
                context.Response.StatusCode = 404;
                return;
            }
            JToken answer = JToken.Parse(File.ReadAllText(answerFile));
            if (answer is JArray list && list.Count > 0)
            {
                // A list of answers: successive calls get successive elements, the last one repeats.
                int n;
                lock (calls)
                {
                    calls.TryGetValue(answerFile, out n);
                    calls[answerFile] = n + 1;
                }
                answer = list[Math.Min(n, list.Count - 1)];
            }
            string text;
            if (area == "waoapi")
            {
                JToken data = answer["data"];
                if (data != null && data.Type != JTokenType.Null)
                {
                    string plain = data.Type == JTokenType.String ? (string)data : data.ToString(Formatting.None);
                    answer["data"] = DESEncrypt.Encrypt(plain);
                }
                text = answer.ToString(Formatting.None);
            }
            else if (area == "gangsdk")
            {
                text = new JObject { ["json"] = DESEncrypt.GangsdkEncrypt(answer.ToString(Formatting.None)) }.ToString(Formatting.None);
            }
            else
            {
                text = answer.ToString(Formatting.None);
            }
            context.Response.ContentType = "application/json;charset=UTF-8";
            await context.Response.WriteAsync(text, Encoding.UTF8);
        }

        readonly Dictionary<string, int> calls = new Dictionary<string, int>();

        void Log(ServerRequest entry)
        {
            Requests.Enqueue(entry);
            Received?.Invoke(entry);
        }

        static JToken Form(string body)
        {
            return JObject.FromObject(QueryHelpers.ParseQuery(body).ToDictionary(f => f.Key, f => f.Value.ToString()));
        }

        static JToken ParseJson(string text)
        {
            try
            {
                return JToken.Parse(text);
            }
            catch (JsonException)
            {
                return text;
            }
        }

        public void Dispose()
        {
            app.StopAsync().GetAwaiter().GetResult();
            app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }
}
