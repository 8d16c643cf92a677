// Stand-in for the outside HTTP servers the services reach, on 127.0.0.1 at the port given:
//  - the SMS phone gateway of PhoneGatewaySender (its address is a setting): GET {uri}/?number=&text=
//    is answered 200 "OK";
//  - the SMSApi service that the SMSApi stub speaks at setting smsapi_url: POST /sms.do with the
//    form fields username, password, format=json and either to+message (a send, answered with a
//    new id in status QUEUE) or status=id (answered DELIVERED for a known id), replies in JSON;
//  - plain pages such as the NBP interest-rate XML (setting nbp_url): GET of a file under the
//    folder given (default www/ beside the program, which holds xml/stopy_procentowe.xml).
// Every message sent is kept (Messages; GET /messages lists them, one a line) and written to the
// log writer (standard output when run as a program) as "source<TAB>number<TAB>text".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace WebStandIn
{
    public class Message
    {
        /// <summary>"gateway" (phone gateway) or "smsapi".</summary>
        public string Source { get; set; }
        public string Number { get; set; }
        public string Text { get; set; }
        /// <summary>SMSApi's username (empty for the gateway).</summary>
        public string Login { get; set; }
        public string Id { get; set; }

        public override string ToString()
        {
            return Source + "\t" + Number + "\t" + (Text ?? "").Replace("\r", "\\r").Replace("\n", "\\n");
        }
    }

    public class WebServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<Message> _messages = new List<Message>();
        private readonly string _folder;
        private readonly TextWriter _log;
        private readonly Thread _thread;

        public WebServer(int port, string folder = null, TextWriter log = null)
        {
            _folder = Path.GetFullPath(folder ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "www"));
            _log = log;
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        /// <summary>The messages received so far, oldest first.</summary>
        public IList<Message> Messages
        {
            get { lock (_messages) return _messages.ToList(); }
        }

        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("Usage: WebStandIn.exe PORT [FOLDER]");
                Environment.Exit(1);
            }
            using (new WebServer(int.Parse(args[0]), args.Length > 1 ? args[1] : null, Console.Out))
            {
                Console.WriteLine("Web stand-in on http://127.0.0.1:{0}/; Enter ends it.", args[0]);
                Console.Out.Flush();
                // Without an input (started in the background) it runs until killed.
                if (Console.ReadLine() == null)
                    Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return; // closed
                }
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    try
                    {
                        Reply(context.Response, 500, "text/plain", ex.Message);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath;
            var fields = Parse(request.Url.Query.TrimStart('?'));
            if (request.HasEntityBody)
            {
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    foreach (var field in Parse(reader.ReadToEnd()))
                        fields[field.Key] = field.Value;
            }

            if (path.EndsWith("/sms.do", StringComparison.OrdinalIgnoreCase))
                Reply(context.Response, 200, "application/json", SmsApi(fields));
            else if (path == "/messages")
                Reply(context.Response, 200, "text/plain; charset=utf-8", string.Concat(Messages.Select(m => m + "\n")));
            else if (fields.ContainsKey("number") && fields.ContainsKey("text"))
            {
                Add(new Message { Source = "gateway", Number = fields["number"], Text = fields["text"], Login = "" });
                Reply(context.Response, 200, "text/plain", "OK");
            }
            else
            {
                var file = Path.GetFullPath(Path.Combine(_folder, Uri.UnescapeDataString(path).TrimStart('/')));
                if (file.StartsWith(_folder) && File.Exists(file))
                    Reply(context.Response, 200, file.EndsWith(".xml") ? "text/xml; charset=utf-8" : "application/octet-stream", File.ReadAllBytes(file));
                else
                    Reply(context.Response, 404, "text/plain", "Not found");
            }
        }

        private string SmsApi(IDictionary<string, string> fields)
        {
            string login, password, value;
            // Any non-empty username and password pass in this stub; the real SMSApi rejects
            // credentials it does not know with error 101.
            if (!fields.TryGetValue("username", out login) || login == "" || !fields.TryGetValue("password", out password) || password == "")
                return "{\"error\":101,\"message\":\"Authorization failed\"}";
            if (fields.TryGetValue("status", out value))
            {
                // A known id is reported DELIVERED at once here, whereas the real SMSApi reports
                // the message's actual state, which may still be queued or failed.
                var known = Messages.Any(m => m.Id == value);
                return string.Format("{{\"count\":1,\"list\":[{{\"id\":\"{0}\",\"status\":\"{1}\"}}]}}", Json(value), known ? "DELIVERED" : "NOT_FOUND");
            }
            string to, text;
            if (!fields.TryGetValue("to", out to) || to == "")
                return "{\"error\":13,\"message\":\"No correct phone numbers\"}";
            if (!fields.TryGetValue("message", out text) || text == "")
                return "{\"error\":11,\"message\":\"Message too long or there is no message or parameter nounicode is set and special characters are used\"}";
            var message = new Message { Source = "smsapi", Number = to, Text = text, Login = login };
            lock (_messages)
                message.Id = (100000 + _messages.Count + 1).ToString();
            Add(message);
            return string.Format("{{\"count\":1,\"list\":[{{\"id\":\"{0}\",\"points\":0.16,\"number\":\"{1}\",\"status\":\"QUEUE\"}}]}}", message.Id, Json(to));
        }

        private void Add(Message message)
        {
            lock (_messages)
                _messages.Add(message);
            if (_log != null)
            {
                lock (_log)
                {
                    _log.WriteLine(message);
                    _log.Flush();
                }
            }
        }

        private static Dictionary<string, string> Parse(string form)
        {
            var fields = new Dictionary<string, string>();
            foreach (var pair in form.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var i = pair.IndexOf('=');
                var name = Unescape(i < 0 ? pair : pair.Substring(0, i));
                fields[name] = i < 0 ? "" : Unescape(pair.Substring(i + 1));
            }
            return fields;
        }

        private static string Unescape(string value)
        {
            return Uri.UnescapeDataString(value.Replace('+', ' '));
        }

        private static string Json(string value)
        {
            var text = new StringBuilder();
            foreach (var c in value)
            {
                if (c == '"' || c == '\\')
                    text.Append('\\').Append(c);
                else if (c < ' ')
                    text.AppendFormat("\\u{0:x4}", (int)c);
                else
                    text.Append(c);
            }
            return text.ToString();
        }

        private static void Reply(HttpListenerResponse response, int status, string type, string body)
        {
            Reply(response, status, type, Encoding.UTF8.GetBytes(body));
        }

        private static void Reply(HttpListenerResponse response, int status, string type, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.OutputStream.Close();
        }
    }
}
