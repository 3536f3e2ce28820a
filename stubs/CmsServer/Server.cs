// Stands in for the company's CMS, portal and licence servers: plain HTTP on 127.0.0.1. Every answer is
// computed from the text files under the data folder or from what callers saved while it runs (in memory).
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace CmsServer;

public static class Server
{
    public static IDisposable Start(int port, string dataDir = null)
    {
        var site = new Site(dataDir ?? Path.Combine(AppContext.BaseDirectory, "data"));
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; } // stopped
                _ = Task.Run(() => site.Serve(client));
            }
        });
        return listener;
    }

    class Site
    {
        static readonly string[] Kinds = { "Immagine", "Video", "Pdf", "Modello_3d" };
        const string UploadPath = "/modelli/assistance/";

        readonly string dataDir;
        readonly string uploadDir;
        readonly List<string> interventions;
        readonly List<Dictionary<string, string>> reports;

        public Site(string dataDir)
        {
            this.dataDir = dataDir;
            uploadDir = Path.Combine(Environment.GetEnvironmentVariable("FTP_ROOT") ?? "/srv/ftp-backoffice",
                "opt/bitnami/apps/wordpress/htdocs/modelli/assistance");
            interventions = Lines("cms", "interventi").ToList();
            reports = Lines("cms", "rapportini", "salvati").Select(ParseQuery).ToList();
        }

        public void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.UTF8);
                string requestLine = reader.ReadLine();
                while (!string.IsNullOrEmpty(reader.ReadLine())) { } // headers: the host is ignored
                if (requestLine == null) return;
                int first = requestLine.IndexOf(' '), last = requestLine.LastIndexOf(' ');
                if (last <= first) return;
                var (status, type, body) = Answer(requestLine.Substring(first + 1, last - first - 1));
                string head = $"HTTP/1.1 {status}\r\nContent-Type: {type}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n";
                stream.Write(Encoding.ASCII.GetBytes(head));
                stream.Write(body);
            }
        }

        (string, string, byte[]) Answer(string target)
        {
            Console.WriteLine("[cms] GET " + target);
            int mark = target.IndexOf('?');
            string path = Uri.UnescapeDataString(mark < 0 ? target : target[..mark]);
            var query = ParseQuery(mark < 0 ? "" : target[(mark + 1)..]);

            string file = StaticFile(path);
            if (file != null) return ("200 OK", ContentType(file), File.ReadAllBytes(file));

            string[] segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            string name = segments.Length == 1 && path.EndsWith('/') ? "" : segments.LastOrDefault();
            Func<Dictionary<string, string>, string> endpoint = name switch
            {
                "" => Catalogue,
                "componenti.php" => Components,
                "clienti.php" => _ => Text(Lines("cms", "clienti")),
                "interventi.php" => Interventions,
                "setup_rapportini.php" => ReportSetup,
                "ins_rapportini.php" => SaveReport,
                "immagini.php" => Logo,
                "moduli.php" => _ => Text(Lines("portale", "moduli")),
                "index2.php" => _ => "OK", // the session heartbeat: the request log above shows it
                "check_licenze.php" => _ => "NO", // the licence server refuses every request
                _ => null
            };
            if (endpoint == null) return ("404 Not Found", "text/plain", Encoding.UTF8.GetBytes("not found"));

            var now = DateTime.UtcNow;
            bool tokenRight = query.GetValueOrDefault("token") == ((now.Day + now.Month + now.Year) * 3).ToString();
            string answer = tokenRight ? endpoint(query) : "token errato";
            return ("200 OK", "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(answer));
        }

        // /{portal}/?utente=U [&utente2=C] [&macchina=tutte|M [&file=kind]]
        string Catalogue(Dictionary<string, string> query)
        {
            string[] customers = Lines("catalogo", "utenti", query.GetValueOrDefault("utente"));
            string[] machines = customers.SelectMany(customer => Lines("catalogo", "clienti", customer)).Distinct().ToArray();
            if (!query.TryGetValue("macchina", out string machine))
                return query.TryGetValue("utente2", out string customer) ? NameList(Lines("catalogo", "clienti", customer)) : NameList(customers);
            if (machine == "tutte") return NameList(machines);
            if (!machines.Contains(machine)) return "";
            if (query.TryGetValue("file", out string kind)) return string.Join("\n", Lines("catalogo", "macchine", machine, kind));
            return NameList(Kinds.Select(k => k + "=" + Lines("catalogo", "macchine", machine, k.ToLower()).Length));
        }

        // /{portal}/componenti.php?macchina=M [&check=1 | &componente=C [&controllo=x]]
        string Components(Dictionary<string, string> query)
        {
            string machine = query.GetValueOrDefault("macchina", "");
            string folder = Path.Combine(dataDir, "catalogo", "componenti", machine);
            string[] components = machine != "" && Directory.Exists(folder)
                ? Directory.GetDirectories(folder).Select(Path.GetFileName).Order(StringComparer.Ordinal).ToArray() : [];
            if (query.ContainsKey("check")) return components.Length > 0 ? "SI" : "NO";
            if (!query.TryGetValue("componente", out string component)) return NameList(components);
            if (!components.Contains(component)) return "";
            string[] controls = Directory.GetFiles(Path.Combine(folder, component), "*.txt")
                .Select(Path.GetFileNameWithoutExtension).Order(StringComparer.Ordinal).ToArray();
            if (!query.TryGetValue("controllo", out string control)) return NameList(controls);
            string found = controls.FirstOrDefault(c => c.Equals(control, StringComparison.OrdinalIgnoreCase));
            return found == null ? "" : NameList(Lines("catalogo", "componenti", machine, component, found));
        }

        // cms/interventi.php: the rows of company cod_azienda; with agg=1 sets status (in_management) and urgency of id_intervention
        string Interventions(Dictionary<string, string> query)
        {
            lock (interventions)
            {
                if (query.GetValueOrDefault("agg") != "1")
                    return Text(interventions.Where(r => r.Split("|-|")[1] == query.GetValueOrDefault("cod_azienda")));
                int row = interventions.FindIndex(r => r.Split("|-|")[0] == query.GetValueOrDefault("id_intervention"));
                if (row < 0) return "NO";
                string[] columns = interventions[row].Split("|-|");
                if (query.TryGetValue("in_management", out string status)) columns[7] = status;
                if (query.GetValueOrDefault("urgency", "") != "") columns[6] = query["urgency"];
                interventions[row] = string.Join("|-|", columns);
                return "OK";
            }
        }

        // cms/setup_rapportini.php: the fields; &field=Name its options; &Name=prefix its values in saved reports
        string ReportSetup(Dictionary<string, string> query)
        {
            if (query.TryGetValue("field", out string field)) return Text(Lines("cms", "rapportini", "opzioni", field));
            string asked = query.Keys.FirstOrDefault(key => key != "token" && key != "company_code");
            if (asked == null) return Text(Lines("cms", "rapportini", "campi"));
            string key = asked.ToLower().Replace(' ', '_'), prefix = query[asked];
            string[] values;
            lock (reports)
                values = reports.Select(report => report.GetValueOrDefault(key))
                    .Where(value => value != null && value.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).Distinct().ToArray();
            return values.Length > 0 ? string.Join(" ", values) : "NO";
        }

        string SaveReport(Dictionary<string, string> query)
        {
            query.Remove("token");
            lock (reports) reports.Add(query);
            return "OK";
        }

        string Logo(Dictionary<string, string> query)
        {
            string[] entry = Lines("cms", "loghi").Select(line => line.Split(' ', 2))
                .FirstOrDefault(parts => parts[0] == query.GetValueOrDefault("cod_azienda"));
            return entry?[1] ?? "NO";
        }

        string StaticFile(string path)
        {
            if (path.Contains("..")) return null;
            string file = path.StartsWith(UploadPath)
                ? Path.Combine(uploadDir, path[UploadPath.Length..])
                : Path.Combine(dataDir, "static", path.TrimStart('/'));
            return File.Exists(file) ? file : null;
        }

        /// <summary>Non-empty lines of data/parts.txt; none when the file is missing.</summary>
        string[] Lines(params string[] parts)
        {
            if (parts.Any(part => part == null)) return [];
            string file = Path.Combine(dataDir, Path.Combine(parts) + ".txt");
            return File.Exists(file) ? File.ReadAllLines(file).Where(line => line != "").ToArray() : [];
        }

        // Name lists end every line with CRLF (callers cut the last character of a chosen name).
        static string NameList(IEnumerable<string> names) => string.Concat(names.Select(name => name + "\r\n"));

        static string Text(IEnumerable<string> lines) => string.Concat(lines.Select(line => line + "\n"));

        static Dictionary<string, string> ParseQuery(string query)
        {
            var result = new Dictionary<string, string>();
            foreach (string pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int equal = pair.IndexOf('=');
                result[Uri.UnescapeDataString(equal < 0 ? pair : pair[..equal])] = equal < 0 ? "" : Uri.UnescapeDataString(pair[(equal + 1)..]);
            }
            return result;
        }

        static string ContentType(string file) => Path.GetExtension(file).ToLower() switch
        {
            ".png" => "image/png",
            ".jpg" or ".jpeg" => "image/jpeg",
            ".pdf" => "application/pdf",
            ".mp4" => "video/mp4",
            _ => "application/octet-stream"
        };
    }
}
