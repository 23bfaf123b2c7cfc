/*
 * Builds and hosts copies of the web application for the tests. Each site is made on first use of
 * its Lazy. Start lays out a fresh folder under the test output: bin with every output DLL, the
 * icons, web.config with the debug flag, and a SQLite database from the shipped schema seeded with
 * one ServiceConfig and one ClientConfig row. It then starts an ASP.NET application host there.
 * Both sites point at one local API process started once by StartApi, with the version as the URL
 * path. Tests hand lambdas to Run, which execute in the site's domain through a remoting proxy.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Dapper;
using Newtonsoft.Json;
using Talbenor.WML.What3Words.Configuration;

namespace Talbenor.WML.What3Words.Tests
{
	/// <summary>
	/// The web application (src/components/What3Words/wml) hosted in an ASP.NET application domain: its web.config and icons,
	/// the What3WordsConfig database made from the shipped schema, and the what3words API stand-in on this machine.
	/// </summary>
	public class Site : MarshalByRefObject
	{
		public static readonly Lazy<Site> V3Debug = new Lazy<Site>(() => Start("v3", true));
		public static readonly Lazy<Site> V2Release = new Lazy<Site>(() => Start("v2", false));
		static readonly Lazy<int> ApiPort = new Lazy<int>(StartApi);

		static Site Start(string apiVersion, bool debug)
		{
			var output = AppDomain.CurrentDomain.BaseDirectory;
			var dir = Path.Combine(output, "sites", apiVersion);
			// A folder left by an earlier run is removed first, because File.Copy without
			// overwrite throws when the target file already exists.
			if (Directory.Exists(dir))
			{
				Directory.Delete(dir, true);
			}
			Directory.CreateDirectory(Path.Combine(dir, "bin"));
			Directory.CreateDirectory(Path.Combine(dir, "App_Data"));
			Directory.CreateDirectory(Path.Combine(dir, "icons"));
			foreach (var file in Directory.GetFiles(Path.Combine(output, "site", "icons")))
			{
				File.Copy(file, Path.Combine(dir, "icons", Path.GetFileName(file)));
			}
			foreach (var file in Directory.GetFiles(output, "*.dll"))
			{
				File.Copy(file, Path.Combine(dir, "bin", Path.GetFileName(file)));
			}
			var webConfig = File.ReadAllText(Path.Combine(output, "site", "web.config"));
			// Only the exact text debug="false" is replaced. bool.ToString gives "True", hence the
			// lowercasing, so V3Debug ends up with debug="true".
			File.WriteAllText(Path.Combine(dir, "web.config"), webConfig.Replace("debug=\"false\"", "debug=\"" + debug.ToString().ToLowerInvariant() + "\""));

			var connectionString = "Data Source=" + Path.Combine(dir, "App_Data", "What3WordsConfig.db");
			using (var connection = new What3WordsConfigDatabaseConnector().GetDbConnection(connectionString, "Mono.Data.Sqlite"))
			{
				connection.Open();
				connection.Execute(File.ReadAllText(Path.Combine(output, "What3WordsConfig.sql")));
				connection.Execute("INSERT INTO ServiceConfig (ApiKey, ApiEndpoint) VALUES ('test-key', @endpoint)",
					new { endpoint = string.Format("http://127.0.0.1:{0}/{1}/", ApiPort.Value, apiVersion) });
				connection.Execute("INSERT INTO ClientConfig (AutoSuggestServiceEndpoint, ForwardGeocodeServiceEndpoint, ReverseGeocodeServiceEndpoint, " +
					"ButtonImageUrl, MapPinIconName, ForwardGeocodeZoomResolution) VALUES ('as.asmx', 'fg.asmx', 'rg.asmx', 'img/w3w.png', 'w3w_pin', 2.5)");
			}

			// The host loads Site from the new folder's bin, which is why the DLLs were copied
			// there. It returns a proxy into the new domain, which is why Site derives from
			// MarshalByRefObject.
			return (Site)ApplicationHost.CreateApplicationHost(typeof(Site), "/", dir);
		}

		static int StartApi()
		{
			// Port 0 makes the system pick a free port. The listener is stopped so that the Python
			// process can bind that port.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();

			var api = Process.Start(new ProcessStartInfo("python3", string.Format("w3w_api.py {0}", port))
			{
				WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true
			});
			AppDomain.CurrentDomain.DomainUnload += (sender, e) => api.Kill();
			// The filter catches only while tries is below 100. That gives 101 connection attempts
			// with about ten seconds of sleeping before the SocketException escapes.
			for (var tries = 0; ; tries++)
			{
				try
				{
					using (new TcpClient("127.0.0.1", port))
					{
						return port;
					}
				}
				catch (SocketException) when (tries < 100)
				{
					Thread.Sleep(100);
				}
			}
		}

		/// <summary>The site's folder.</summary>
		public string Dir
		{
			get { return HttpRuntime.AppDomainAppPath; }
		}

		/// <summary>Runs the job inside the site, in a request for Default.aspx, and gives back its result as JSON.</summary>
		public string Run(Func<object> job)
		{
			// Each call replaces the thread's current context with a fresh request whose output is
			// discarded.
			HttpContext.Current = new HttpContext(new SimpleWorkerRequest("Default.aspx", "", TextWriter.Null));
			// Only a JSON string crosses back to the test domain, so result types need not be
			// serializable or marshalled.
			return JsonConvert.SerializeObject(job());
		}

		public override object InitializeLifetimeService()
		{
			// A null lifetime service keeps the remoting proxy from expiring, so a site lasts for
			// the whole test run.
			return null;
		}
	}
}
