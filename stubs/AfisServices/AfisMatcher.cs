// Stand-in for the AFIS matcher's REST API: POST api/registration/{mediaId} registers a fingerprint image, "-1" for one already seen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AfisServices
{
    /// <summary>
    /// Takes {"syskey": ..., "mediaBase64": ...} and answers a JSON array of two strings: a new id
    /// (1, 2, ...) and "OK" for an image it has not seen, or "-1" and "OK" for one it has (same
    /// SHA-256 of the image bytes). What it has seen is kept in memory and, with a data folder, in
    /// matcher.txt there (one "sha256 id" a line).
    /// </summary>
    public class AfisMatcher : MiniHttpServer
    {
        private const string Route = "/api/registration/";
        private readonly Dictionary<string, int> _seen = new Dictionary<string, int>();
        private readonly string _dataFile;

        protected override string Name => "AFIS matcher";

        public AfisMatcher(int port, string dataFolder) : base(port)
        {
            if (string.IsNullOrEmpty(dataFolder)) return;
            Directory.CreateDirectory(dataFolder);
            _dataFile = Path.Combine(dataFolder, "matcher.txt");
            if (!File.Exists(_dataFile)) return;
            foreach (var line in File.ReadAllLines(_dataFile).Where(l => l.Contains(" ")))
                _seen[line.Split(' ')[0]] = int.Parse(line.Split(' ')[1]);
        }

        /// <summary>The id the matcher gave this image, or 0 if it has not seen it.</summary>
        public int IdOf(byte[] image)
        {
            lock (_seen) return _seen.TryGetValue(Hash(image), out var id) ? id : 0;
        }

        protected override HttpReply Handle(HttpRequestData request)
        {
            string path = request.Target.Split('?')[0];
            if (path.StartsWith("http://")) path = new Uri(path).AbsolutePath;
            if (request.Method != "POST" || !path.StartsWith(Route) || path.Length == Route.Length)
                return Json(404, "Not Found", new[] { "0", "No such route: " + request.Method + " " + path });

            byte[] image;
            try
            {
                var body = JObject.Parse(System.Text.Encoding.UTF8.GetString(request.Body));
                image = Convert.FromBase64String((string)body["mediaBase64"] ?? throw new FormatException("mediaBase64 is missing"));
            }
            catch (Exception e)
            {
                return Json(400, "Bad Request", new[] { "0", e.Message });
            }

            string hash = Hash(image);
            lock (_seen)
            {
                if (_seen.ContainsKey(hash))
                    return Json(200, "OK", new[] { "-1", "OK" }, "duplicate of " + _seen[hash]);
                int id = _seen.Count == 0 ? 1 : _seen.Values.Max() + 1;
                _seen[hash] = id;
                if (_dataFile != null) File.AppendAllText(_dataFile, hash + " " + id + Environment.NewLine);
                return Json(200, "OK", new[] { id.ToString(), "OK" }, "new id " + id + " for media " + path.Substring(Route.Length));
            }
        }

        private static HttpReply Json(int status, string reason, string[] values, string note = null)
        {
            return new HttpReply(status, reason, "application/json; charset=utf-8", JsonConvert.SerializeObject(values), note ?? values[1]);
        }

        private static string Hash(byte[] bytes)
        {
            using (var sha = SHA256.Create()) return BitConverter.ToString(sha.ComputeHash(bytes)).Replace("-", "");
        }
    }
}
