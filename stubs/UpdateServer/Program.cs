// UpdateServer: a loopback stand-in for DuplicateSearcher's update server, written from
// UpdateManager's requests and replies. It serves one folder:
//   <folder>/<version>/   each sub-folder named as a version (1.2.0) is a version the server holds: its
//                         changes.txt gives the change lines, its *.exe / *.zip is the setup / portable package
//   <folder>/<file>       every other file is listed in the update manifest (name, size, SHA1, version, date)
//   <folder>/delete.txt   file names, one a line, that the manifest marks for removal
//   <folder>/manifest.xml if present, served as the update manifest as it is (e.g. one whose SHA1 is wrong)
//   <folder>/reports.txt  each error report received is appended here
// Requests (form posts; the last segment of the path decides, so any base address works):
//   history     the versions held, newest first ("Version x.y.z" and its change lines); with cs=1 (key list): refused
//   updateinfo  an UpdateManifest XML of the folder's files (or manifest.xml)
//   file        the bytes of the file named by Filename (with its name in Content-Disposition)
//   report      the report (message, culture, uiCulture) is recorded; the reply is the text the program shows;
//               the activation report (UpdateManager.ActivateIfNeeded: its message is the signature check's
//               own text, "Signature ...") is a licence request and refused
//   download    (GET ?channel=setup|portable) the newest version's .exe / .zip
//   anything else, and every licence file (.lic): refused (403)
// Start: mono UpdateServer.exe <port> <folder>   (listens on http://127.0.0.1:<port>/ until killed);
// a test starts it inside the test process with new UpdateServer(port, folder) and stops it with Dispose.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace DuplicateSearcherStandIn
{
	public sealed class UpdateServer : IDisposable
	{
		private const string ChangesFile = "changes.txt";
		private const string DeleteList = "delete.txt";
		private const string ManifestFile = "manifest.xml";
		private const string ReportsFile = "reports.txt";
		private const string LicenceSuffix = ".lic";
		private const string ActivationReportPrefix = "Signature ";

		private readonly HttpListener listener = new HttpListener();
		private readonly string folder;

		/// <summary>Serves the folder on http://127.0.0.1:port/ (on its own thread) until disposed.</summary>
		public UpdateServer(int port, string folder)
		{
			this.folder = Path.GetFullPath(folder);
			Address = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(Address);
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public string Address { get; }

		/// <summary>The file in the served folder where each error report received is appended.</summary>
		public string ReportsPath
		{
			get { return Path.Combine(folder, ReportsFile); }
		}

		public static int Main(string[] args)
		{
			if (args.Length != 2 || !int.TryParse(args[0], out int port) || !Directory.Exists(args[1]))
			{
				Console.Error.WriteLine("usage: mono UpdateServer.exe <port> <folder>");
				return 2;
			}
			using (UpdateServer server = new UpdateServer(port, args[1]))
			{
				Console.WriteLine("Listening on " + server.Address + " serving '" + server.folder + "'");
				Thread.Sleep(Timeout.Infinite);
			}
			return 0;
		}

		public void Dispose()
		{
			listener.Close();
		}

		private void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Handle(context);
				}
				catch (Exception ex)
				{
					Console.WriteLine("error: " + ex.Message);
					Reply(context, 500, Encoding.UTF8.GetBytes(ex.Message), null);
				}
			}
		}

		private void Handle(HttpListenerContext context)
		{
			Dictionary<string, string> form = ReadForm(context.Request);
			string request = context.Request.Url.Segments.Last().Trim('/').ToLowerInvariant();
			Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + string.Join("&", form.Keys));
			switch (request)
			{
				case "history":
					if (form.ContainsKey("cs"))
					{
						Refuse(context);
						return;
					}
					ReplyText(context, History());
					return;
				case "updateinfo":
					string fixedManifest = Path.Combine(folder, ManifestFile);
					ReplyText(context, File.Exists(fixedManifest) ? File.ReadAllText(fixedManifest) : Manifest().ToString());
					return;
				case "file":
					SendFile(context, ServedFiles().FirstOrDefault(path => Path.GetFileName(path) == Get(form, "Filename")));
					return;
				case "report":
					if (Get(form, "message").StartsWith(ActivationReportPrefix, StringComparison.Ordinal))
					{
						Refuse(context);
						return;
					}
					File.AppendAllText(ReportsPath, DateTime.Now.ToString("s", CultureInfo.InvariantCulture) + " culture=" + Get(form, "culture") + " uiCulture=" + Get(form, "uiCulture") + "\n" + Get(form, "message") + "\n----\n");
					ReplyText(context, "The report was received by the stand-in server.");
					return;
				case "download":
					Version newest = Versions().FirstOrDefault();
					string suffix = context.Request.QueryString["channel"] == "portable" ? ".zip" : ".exe";
					SendFile(context, newest == null ? null : Directory.GetFiles(Path.Combine(folder, newest.ToString()), "*" + suffix).FirstOrDefault());
					return;
				default:
					Refuse(context);
					return;
			}
		}

		private IEnumerable<Version> Versions()
		{
			return Directory.GetDirectories(folder)
				.Select(path => Version.TryParse(Path.GetFileName(path), out Version version) ? version : null)
				.Where(version => version != null)
				.OrderByDescending(version => version);
		}

		private string History()
		{
			StringBuilder builder = new StringBuilder();
			foreach (Version version in Versions())
			{
				builder.Append("Version " + version + "\r\n");
				string changes = Path.Combine(folder, version.ToString(), ChangesFile);
				if (File.Exists(changes))
				{
					foreach (string line in File.ReadAllLines(changes).Where(line => line.Trim().Length > 0))
					{
						builder.Append(line + "\r\n");
					}
				}
			}
			return builder.Length > 0 ? builder.ToString() : "Notice: the stand-in server holds no versions";
		}

		private IEnumerable<string> ServedFiles()
		{
			return Directory.GetFiles(folder).Where(path =>
			{
				string name = Path.GetFileName(path);
				return name != DeleteList && name != ReportsFile && name != ManifestFile && !name.EndsWith(LicenceSuffix, StringComparison.OrdinalIgnoreCase);
			});
		}

		private XElement Manifest()
		{
			XElement manifest = new XElement("UpdateManifest");
			foreach (string path in ServedFiles())
			{
				string name = Path.GetFileName(path);
				string version = string.Empty;
				try
				{
					version = FileVersionInfo.GetVersionInfo(path).FileVersion ?? string.Empty;
				}
				catch (Exception)
				{
				}
				XElement file = new XElement("File",
					new XAttribute("Filename", name),
					new XAttribute("Size", new FileInfo(path).Length),
					new XAttribute("Sha1", Sha1(File.ReadAllBytes(path))),
					new XAttribute("Version", version),
					new XAttribute("Date", File.GetLastWriteTimeUtc(path).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
				if (name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) || name.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
				{
					file.Add(new XAttribute("Kind", 1));
				}
				manifest.Add(file);
			}
			string deleteList = Path.Combine(folder, DeleteList);
			if (File.Exists(deleteList))
			{
				foreach (string name in File.ReadAllLines(deleteList).Select(line => line.Trim()).Where(line => line.Length > 0))
				{
					manifest.Add(new XElement("File", new XAttribute("Filename", name), new XAttribute("Delete", "true")));
				}
			}
			return manifest;
		}

		private static string Sha1(byte[] data)
		{
			using (SHA1 sha1 = SHA1.Create())
			{
				return BitConverter.ToString(sha1.ComputeHash(data)).Replace("-", string.Empty);
			}
		}

		private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			if (!request.HasEntityBody)
			{
				return form;
			}
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			foreach (string pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int index = pair.IndexOf('=');
				string key = index < 0 ? pair : pair.Substring(0, index);
				string value = index < 0 ? string.Empty : pair.Substring(index + 1);
				form[Unescape(key)] = Unescape(value);
			}
			return form;
		}

		private static string Unescape(string text)
		{
			return Uri.UnescapeDataString(text.Replace('+', ' '));
		}

		private static string Get(Dictionary<string, string> form, string key)
		{
			return form.TryGetValue(key, out string value) ? value : string.Empty;
		}

		private static void SendFile(HttpListenerContext context, string path)
		{
			if (path == null || path.EndsWith(LicenceSuffix, StringComparison.OrdinalIgnoreCase))
			{
				Refuse(context);
				return;
			}
			Reply(context, 200, File.ReadAllBytes(path), Path.GetFileName(path));
		}

		private static void ReplyText(HttpListenerContext context, string text)
		{
			context.Response.ContentType = "text/plain; charset=utf-8";
			Reply(context, 200, Encoding.UTF8.GetBytes(text), null);
		}

		private static void Refuse(HttpListenerContext context)
		{
			Reply(context, 403, Encoding.UTF8.GetBytes("refused by the stand-in server"), null);
		}

		private static void Reply(HttpListenerContext context, int status, byte[] body, string fileName)
		{
			HttpListenerResponse response = context.Response;
			response.StatusCode = status;
			if (fileName != null)
			{
				response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
			}
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
			response.Close();
		}
	}
}
