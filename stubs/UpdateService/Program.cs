/*
 * Stand-in for the update service (a server that can't be had): a small HttpListener console server.
 * It answers the POST of gaugebuilder/canupdate that MainWindowViewModel.CheckUpdateAvailable sends,
 * deciding from the request's AppVersion against the latest version given on the command line, and
 * serves the installer file it names at gaugebuilder/download/<file name>. It prints a line for
 * each request.
 *
 * UpdateService.exe <prefix, e.g. http://+:8080/api/> <latest version, e.g. 2.1.0.0> <installer file> [installer parameters]
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Core.Serialization;
using Newtonsoft.Json;

namespace UpdateService
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Version latestVersion;
            if (args.Length < 3 || !args[0].EndsWith("/") || !Version.TryParse(args[1], out latestVersion) || !File.Exists(args[2]))
            {
                Console.Error.WriteLine("Usage: UpdateService.exe <prefix, e.g. http://+:8080/api/> <latest version, e.g. 2.1.0.0> <installer file> [installer parameters]");
                return 2;
            }

            var service = new Service(args[0], latestVersion, Path.GetFullPath(args[2]), args.Length > 3 ? args[3] : null);
            service.Run();
            return 0;
        }
    }

    internal sealed class Service
    {
        private readonly string _prefix;
        private readonly Version _latestVersion;
        private readonly string _installerPath;
        private readonly string _parameters;
        private readonly string _canUpdatePath;
        private readonly string _downloadPath;

        public Service(string prefix, Version latestVersion, string installerPath, string parameters)
        {
            _prefix = prefix;
            _latestVersion = latestVersion;
            _installerPath = installerPath;
            _parameters = parameters;

            // The prefix's path (e.g. "/api/") is where the program's base address points.
            var prefixPath = new Uri(prefix.Replace("://+", "://localhost").Replace("://*", "://localhost")).AbsolutePath;
            _canUpdatePath = prefixPath + "gaugebuilder/canupdate";
            _downloadPath = prefixPath + "gaugebuilder/download/" + Path.GetFileName(installerPath);
        }

        public void Run()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(_prefix);
            listener.Start();
            Console.WriteLine("Update service on {0}: latest version {1}, installer {2}", _prefix, _latestVersion, _installerPath);

            while (true)
            {
                var context = listener.GetContext();
                string note;
                try
                {
                    note = _Handle(context.Request, context.Response);
                }
                catch (Exception ex)
                {
                    context.Response.StatusCode = (int)(ex is JsonException ? HttpStatusCode.BadRequest : HttpStatusCode.InternalServerError);
                    note = ex.Message;
                }
                Console.WriteLine("{0:HH:mm:ss} {1} {2} -> {3} {4}", DateTime.Now, context.Request.HttpMethod, context.Request.Url, context.Response.StatusCode, note);
                context.Response.Close();
            }
        }

        private string _Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            var path = Uri.UnescapeDataString(request.Url.AbsolutePath);

            if (request.HttpMethod == "POST" && path.Equals(_canUpdatePath, StringComparison.OrdinalIgnoreCase))
            {
                CheckUpdateRequest checkUpdate;
                using (var reader = new StreamReader(request.InputStream, request.ContentEncoding))
                {
                    checkUpdate = JsonConvert.DeserializeObject<CheckUpdateRequest>(reader.ReadToEnd());
                }

                Version appVersion;
                if (checkUpdate == null || !Version.TryParse(checkUpdate.AppVersion, out appVersion))
                {
                    response.StatusCode = (int)HttpStatusCode.BadRequest;
                    return "no valid AppVersion";
                }

                // The download address is given under the name the program used to reach this server.
                var result = new CheckUpdateResult
                {
                    Available = _latestVersion > appVersion,
                    Url = request.Url.GetLeftPart(UriPartial.Authority) + _downloadPath,
                    Parameters = _parameters
                };
                var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(result));
                response.ContentType = "application/json; charset=utf-8";
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
                return string.Format("AppVersion {0}, Available {1}", appVersion, result.Available);
            }

            if (request.HttpMethod == "GET" && path.Equals(_downloadPath, StringComparison.OrdinalIgnoreCase))
            {
                using (var file = File.OpenRead(_installerPath))
                {
                    response.ContentType = "application/octet-stream";
                    response.ContentLength64 = file.Length;
                    file.CopyTo(response.OutputStream);
                    return string.Format("{0} bytes", file.Length);
                }
            }

            response.StatusCode = (int)HttpStatusCode.NotFound;
            return "";
        }
    }
}
