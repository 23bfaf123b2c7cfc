/*
 * Tests CacheOrBuildFactory, which pairs a cache with a build command and is read through Get. The
 * first test runs inside the debug v3 site: it gets a client configuration, reads the same key
 * straight out of application state, then changes the database row. It expects a second Get to
 * keep serving the cached value while a direct Build sees the change. The second test expects both
 * ways Get can fail to surface as ConfigurationErrorsException, each with its own bare message.
 */
using System.Configuration;
using System.IO;
using System.Web;
using Dapper;
using Talbenor.WML.What3Words.Cache;
using Talbenor.WML.What3Words.Configuration;
using Talbenor.WML.What3Words.Configuration.ClientConfig;
using Talbenor.WML.What3Words.Configuration.ServiceConfig;
using Xunit;

namespace Talbenor.WML.What3Words.Tests
{
	public class CacheOrBuildFactoryTests
	{
		[Fact]
		public void BuiltConfigIsStoredInApplicationStateThenServedWithoutBuildingAgain()
		{
			var urls = Site.V3Debug.Value.Run(() =>
			{
				// The lambda runs in the site's application domain, so this connection string
				// comes from that site's web.config and names the database Site.Start created.
				var setting = ConfigurationManager.ConnectionStrings["What3WordsConfig"];
				var factory = new CacheOrBuildFactory<What3WordsClientConfiguration>(
					new HttpContextCache<What3WordsClientConfiguration>(),
					new SQLiteClientConfigBuildCommand(setting.ConnectionString, setting.ProviderName));

				var built = factory.Get("cache_test");
				var stored = (What3WordsClientConfiguration)HttpContext.Current.Application["cache_test"];
				using (var connection = new What3WordsConfigDatabaseConnector().GetDbConnection(setting.ConnectionString, setting.ProviderName))
				{
					connection.Open();
					// The update comes after both reads. The first three values should still be
					// the seeded 'img/w3w.png', and only a fresh Build should see
					// 'img/changed.png'. The row stays changed for the rest of the run, because
					// V3Debug is one shared site.
					connection.Execute("UPDATE ClientConfig SET ButtonImageUrl = 'img/changed.png'");
				}
				return new[] { built.ButtonImageUrl, stored.ButtonImageUrl, factory.Get("cache_test").ButtonImageUrl,
					factory.BuildCommand.Build().ButtonImageUrl };
			});

			Assert.Equal("[\"img/w3w.png\",\"img/w3w.png\",\"img/w3w.png\",\"img/changed.png\"]", urls);
		}

		[Fact]
		public void FailingCacheOrBuildComesBackAsConfigurationErrorsException()
		{
			// The file sits under a folder that does not exist, so building can never succeed
			// here.
			var missingDatabase = new SQLiteServiceConfigBuildCommand("Data Source=/nonexistent/What3WordsConfig.db", "Mono.Data.Sqlite");
			var cache = new HttpContextCache<What3WordsServiceConfiguration>();

			// This test runs in the test's own domain, not inside a site, so it sets the context
			// itself. With no context, the cache step fails first.
			HttpContext.Current = null;
			var noContext = Assert.Throws<ConfigurationErrorsException>(() => new CacheOrBuildFactory<What3WordsServiceConfiguration>(cache, missingDatabase).Get("k"));
			Assert.Equal("Unable to retrieve from cache.", noContext.BareMessage);

			// With a context, the cache step gets past, so the failure now comes from the build
			// against the missing database.
			HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
			var noDatabase = Assert.Throws<ConfigurationErrorsException>(() => new CacheOrBuildFactory<What3WordsServiceConfiguration>(cache, missingDatabase).Get("k"));
			Assert.Equal("Unable to build configuration.", noDatabase.BareMessage);
		}
	}
}
