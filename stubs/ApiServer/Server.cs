// Stand-in for the product's web API, the maker's server, which can't be had here. It answers
// each URL that ApiSup's Target builds: licence requests always refuse, sign-in requests sign
// nobody in, and posted statistics are kept as files in the folder it is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using ApiSup.Models;
using ApiSup.Responses;
using Newtonsoft.Json;

namespace ApiServer
{
    /// <summary>
    /// Serves the web API on an HttpListener prefix such as http://127.0.0.1:8099/.
    /// </summary>
    public class Server
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _folder;
        private readonly HashSet<string> _seen = new HashSet<string>();
        private int _posts;

        public Server(string prefix, string folder)
        {
            _listener.Prefixes.Add(prefix);
            _folder = folder;
        }

        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: ApiServer.exe http://127.0.0.1:PORT/ FOLDER");
                Environment.Exit(2);
            }

            new Server(args[0], args[1]).Start();
            Console.WriteLine("Listening on {0}, keeping posts in {1}", args[0], args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            Directory.CreateDirectory(_folder);
            _listener.Start();
            Task.Run(Serve);
        }

        public void Stop()
        {
            _listener.Close();
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                var response = context.Response;
                var body = Answer(context.Request, out var status);
                var bytes = Encoding.UTF8.GetBytes(body);
                response.StatusCode = status;
                response.ContentType = "application/json";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
        }

        private string Answer(HttpListenerRequest request, out int status)
        {
            status = 200;
            var match = Regex.Match(request.Url.AbsolutePath, @"^/an(\d+)/(\w+)\.php$");
            Target.ModelType modelType;

            if (!match.Success || !Enum.TryParse(match.Groups[2].Value, true, out modelType))
            {
                status = 404;
                return "null";
            }

            var labelId = match.Groups[1].Value;
            var key = request.QueryString["key"];

            switch (modelType)
            {
                case Target.ModelType.ActivateLicense:
                    return JsonConvert.SerializeObject(new ActivationStatusModel { Success = false });
                case Target.ModelType.LicenseStatus:
                case Target.ModelType.LicenseStatusPre:
                    return JsonConvert.SerializeObject(new KeyStatusEx { Status = KeyStatusEnumEx.KeyInvalid });
                case Target.ModelType.IsRegistered:
                    return JsonConvert.SerializeObject(new IsRegisteredModel { IsRegistered = false });
                case Target.ModelType.KeyBlack:
                case Target.ModelType.UpdateAllowed:
                    return JsonConvert.SerializeObject(new KeyBlackVersion { Allowed = false });
                case Target.ModelType.Reviver:
                    return "null";
                case Target.ModelType.VpnApi:
                    return JsonConvert.SerializeObject(new VpnConfigurationModel { Success = false });
                case Target.ModelType.UserDetails:
                    return JsonConvert.SerializeObject(new UserDetails { Success = false });
                case Target.ModelType.IpAddress:
                case Target.ModelType.IpAddressVirtual:
                    return JsonConvert.SerializeObject(new { IpAddress = request.RemoteEndPoint.Address.ToString() });
                case Target.ModelType.UpdateLink:
                    return JsonConvert.SerializeObject(new { Link = new Uri(request.Url, "/an" + labelId + "/updates.txt") });
                case Target.ModelType.LabelConfig:
                    return JsonConvert.SerializeObject(new { LabelId = int.Parse(labelId) });
                case Target.ModelType.IsFirstRun:
                    lock (_seen)
                    {
                        var device = string.IsNullOrEmpty(key) ? request.RemoteEndPoint.Address.ToString() : key;
                        return JsonConvert.SerializeObject(new IsFirstRunModel { Success = _seen.Add(device) });
                    }
                default:
                    return Keep(request, modelType);
            }
        }

        // InstallStats and Statistics: the posted body is kept, a file a post
        private string Keep(HttpListenerRequest request, Target.ModelType modelType)
        {
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            var name = string.Format("{0}-{1}{2}.json", modelType.ToString().ToLowerInvariant(),
                Interlocked.Increment(ref _posts), request.QueryString["endpoint"] == null ? "" : "-" + request.QueryString["endpoint"]);
            File.WriteAllText(Path.Combine(_folder, name), body);

            return JsonConvert.SerializeObject(new { Success = true, Message = "Kept " + name });
        }
    }
}
