// Stand-in for the game's own server, which cannot be had: on a loopback port it serves the remote
// config that GameLauncher fetches and takes the error reports that ReportError posts (it logs
// them). Nothing else: patch and compensation requests are not served.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class GameServer
{
    /// <summary>The remote config it serves: the fields RemoteConfig holds.</summary>
    public const string RemoteConfigJson =
        "{\"interstitial_level_show\":5,\"interstitial_level_interval\":4,\"interstitial_time_interval\":90}";

    static HttpListener listener;

    /// <summary>The error reports received, each as its form fields.</summary>
    public static readonly List<Dictionary<string, string>> Reports = new List<Dictionary<string, string>>();

    /// <summary>Starts on a free loopback port (once) and returns "127.0.0.1:port".</summary>
    public static string Start()
    {
        if (listener != null) return Host;
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Host = "127.0.0.1:" + port;
        new Thread(Serve) { IsBackground = true }.Start();
        return Host;
    }

    /// <summary>"127.0.0.1:port" once started.</summary>
    public static string Host { get; private set; }

    static void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (HttpListenerException) { return; }
            catch (ObjectDisposedException) { return; }
            string path = context.Request.Url.AbsolutePath;
            byte[] answer;
            if (context.Request.HttpMethod == "GET" && path.Contains("/remote/") && path.EndsWith(".json"))
            {
                answer = Encoding.UTF8.GetBytes(RemoteConfigJson);
                context.Response.ContentType = "application/json";
            }
            else if (context.Request.HttpMethod == "POST" && path.EndsWith("/exception"))
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                Dictionary<string, string> form = new Dictionary<string, string>();
                foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    int i = pair.IndexOf('=');
                    form[Uri.UnescapeDataString((i < 0 ? pair : pair.Substring(0, i)).Replace('+', ' '))] =
                        i < 0 ? "" : Uri.UnescapeDataString(pair.Substring(i + 1).Replace('+', ' '));
                }
                lock (Reports) Reports.Add(form);
                Console.WriteLine("[GameServer] error report from " + form.GetValueOrDefault("did") + ": " + form.GetValueOrDefault("e"));
                answer = Encoding.UTF8.GetBytes("{\"code\":0}");
            }
            else
            {
                context.Response.StatusCode = 404;
                answer = new byte[0];
            }
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }
    }
}
