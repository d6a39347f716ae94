// Stand-in for the game's HTTP server (not here): listens on 127.0.0.1, answers each POST <Controller>/<Action> form request with JSON computed from the request, its seed data and its state (kept in <dataFolder>/server.json).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class GameServer
    {
        static readonly Dictionary<int, GameServer> running = new();
        readonly HttpListener listener = new();
        readonly object gate = new();
        readonly Dictionary<string, Func<NameValueCollection, JObject>> endpoints;
        readonly string statePath;
        readonly JObject seed;
        readonly JObject state;
        string saved;

        public int Port { get; }
        public string DataFolder { get; }

        /// <summary>Starts the server on the port (or returns the one already serving that port and folder).
        /// Seed data: <dataFolder>/seed.json when present, else the shipped GameServer/seed.json.</summary>
        public static GameServer Start(int port, string dataFolder)
        {
            var folder = Path.GetFullPath(dataFolder);
            lock (running)
            {
                if (running.TryGetValue(port, out var server))
                {
                    if (server.DataFolder == folder) return server;
                    server.Stop();
                }
                return running[port] = new GameServer(port, folder);
            }
        }

        GameServer(int port, string folder)
        {
            Port = port;
            DataFolder = folder;
            Directory.CreateDirectory(folder);
            var seedPath = Path.Combine(folder, "seed.json");
            if (!File.Exists(seedPath)) seedPath = Path.Combine(AppContext.BaseDirectory, "GameServer", "seed.json");
            seed = JObject.Parse(File.ReadAllText(seedPath));
            statePath = Path.Combine(folder, "server.json");
            state = File.Exists(statePath) ? JObject.Parse(saved = File.ReadAllText(statePath)) : new JObject();
            state["users"] ??= new JObject();
            state["nextUserId"] ??= 1;
            endpoints = Endpoints();
            listener.Prefixes.Add("http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + "/");
            listener.Start();
            new Thread(Listen) { IsBackground = true, Name = "GameServer:" + port }.Start();
        }

        public void Stop()
        {
            lock (running)
            {
                if (running.TryGetValue(Port, out var server) && server == this) running.Remove(Port);
            }
            if (listener.IsListening) listener.Close();
        }

        void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            int status = 200;
            JObject reply;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                var form = HttpUtility.ParseQueryString(body);
                var path = context.Request.Url.AbsolutePath.Trim('/');
                if (!endpoints.TryGetValue(path, out var endpoint)) throw new Refuse(404, "no endpoint " + path);
                lock (gate)
                {
                    reply = endpoint(form);
                    var text = state.ToString(Formatting.Indented);
                    if (text != saved) File.WriteAllText(statePath, saved = text);
                }
            }
            catch (Exception e)
            {
                status = e is Refuse r ? r.Status : 500;
                reply = new JObject { ["error"] = e.Message };
            }
            reply["serverDateTime"] ??= Now();
            var bytes = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception) { }
        }

        static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

        JObject Users => (JObject)state["users"];

        /// <summary>The user row of the id in the form field (4xx when empty or unknown).</summary>
        JObject User(NameValueCollection form, string field)
        {
            var id = form[field];
            return !string.IsNullOrEmpty(id) && Users[id] is JObject row ? row : throw new Refuse(404, "unknown " + field + " '" + id + "'");
        }

        class Refuse(int status, string message) : Exception(message)
        {
            public int Status { get; } = status;
        }
    }
}
