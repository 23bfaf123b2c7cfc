// Stand-in for the WML host (Talbenor's web map application), which loads this plug-in and is not rebuilt here:
// its map icons, error log, resource strings and database connections, with only the members the plug-in calls.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Web;

namespace Talbenor.Configuration
{
	public class MapIcon
	{
		public string ImageName { get; set; }
		public string Url { get; set; }

		public string GetIconJSON()
		{
			return string.Format("{{\"name\": {0}, \"url\": {1}}}",
				HttpUtility.JavaScriptStringEncode(ImageName, true), HttpUtility.JavaScriptStringEncode(Url, true));
		}
	}

	public static class ConfigurationManager
	{
		static readonly string[] ImageExtensions = { ".png", ".gif", ".jpg", ".svg" };

		public static List<MapIcon> GetIcons()
		{
			var folder = Path.Combine(HttpRuntime.AppDomainAppPath, "icons");
			return Directory.GetFiles(folder)
				.Where(file => ImageExtensions.Contains(Path.GetExtension(file).ToLowerInvariant()))
				.Select(file => new MapIcon { ImageName = Path.GetFileNameWithoutExtension(file), Url = "icons/" + Path.GetFileName(file) })
				.ToList();
		}
	}
}

namespace Talbenor.Util
{
	public static class ErrorReporter
	{
		public static void WriteError(string source, Exception e, string folder)
		{
			Directory.CreateDirectory(folder);
			File.AppendAllText(Path.Combine(folder, "ErrorLog.txt"), string.Format("{0:u} {1}: {2}{3}", DateTime.Now, source, e, Environment.NewLine));
		}
	}
}

namespace Talbenor.Web.UI.Common.Util
{
	public static class Utilities
	{
		public static string GetErrorLogFolder()
		{
			return Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data", "Logs");
		}

		public static string GetResourceString(string resourceBase, string key)
		{
			return HttpContext.GetGlobalResourceObject(resourceBase, key) as string;
		}

		public static string GetResourceString(string resourceBase, string key, string defaultValue)
		{
			return GetResourceString(resourceBase, key) ?? defaultValue;
		}
	}
}

namespace Talbenor.DataAccess
{
	public class DbDatabase
	{
		public DbConnection GetDbConnection(string connectionString, string providerName)
		{
			var connection = DbProviderFactories.GetFactory(providerName).CreateConnection();
			connection.ConnectionString = connectionString;
			return connection;
		}
	}
}
