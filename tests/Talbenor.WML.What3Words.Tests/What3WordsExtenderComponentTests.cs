/*
 * Builds the extender component inside the hosted sites. The first test reads the dialog's config
 * string in the debug v3 site under a German culture. It checks the ids, a resource text, the
 * endpoints and zoom from the seeded ClientConfig row, and the map icon found by its seeded name.
 * It also expects script keys to differ by site: eight separate files in debug, one minified file
 * in release. The second test renders both controls and expects no output.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web.UI;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Talbenor.WML.What3Words.Tests
{
	/// <summary>The component created as the site's page does, behind the WML licence check.</summary>
	public class What3WordsExtenderComponentTests
	{
		[Fact]
		public void BuildsTheDialogConfigFromClientConfigAndGathersItsScripts()
		{
			var debug = JObject.Parse(Site.V3Debug.Value.Run(() =>
			{
				// Under de-DE, 2.5 would normally print as "2,5", so the assertion on
				// "forwardGeocodeZoomResolution: 2.5" checks the config is written
				// culture-independently.
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				var component = new What3WordsExtenderComponent();
				return new { config = component.ControlDialog.GetConfig(), scripts = component.WebScriptUrls.Keys.ToList() };
			}));
			var release = JObject.Parse(Site.V2Release.Value.Run(() => new { scripts = new What3WordsExtenderComponent().WebScriptUrls.Keys.ToList() }));

			var config = (string)debug["config"];
			Assert.StartsWith("id: \"What3WordsDialog\", dialogClass: \"Talbenor.What3Words.Dialog\", title: \"what3words\", controller: \"dController\"", config);
			Assert.Contains("sourceElementId:\"What3WordsToolStripButton\"", config);
			Assert.Contains("\"clickMapFormText\":\"Click on the map to return the 3 word location\"", config);
			Assert.Contains("serviceEndpoints:{autoSuggestEndpoint: \"as.asmx\", forwardGeocodeEndpoint: \"fg.asmx\", reverseGeocodeEndpoint: \"rg.asmx\"}", config);
			Assert.Contains("serviceEpsgCode: \"EPSG:4326\", forwardGeocodeZoomResolution: 2.5, ", config);
			// The seeded MapPinIconName 'w3w_pin' must match an icon file copied into the site's
			// icons folder. GetIcons names icons by file name without extension, and their URL is
			// icons/ plus the full file name.
			Assert.EndsWith("icon: {\"name\": \"w3w_pin\", \"url\": \"icons/w3w_pin.png\"}", config);

			var scripts = debug["scripts"].Select(s => (string)s).ToList();
			Assert.Equal(8, scripts.Count);
			Assert.Contains("Talbenor.WML.What3Words.Resources.What3Words.Button.js", scripts);
			Assert.Contains("Talbenor.WML.What3Words.Resources.What3Words.Dialog.js", scripts);
			// Only the V2Release site has debug="false", so the single minified key is expected
			// there.
			Assert.Equal(new[] { "Talbenor.WML.What3Words.Resources.What3Words.min.js" }, release["scripts"].Select(s => (string)s));
		}

		[Fact]
		public void UnlicensedButtonAndDialogRenderNothing()
		{
			var html = Site.V3Debug.Value.Run(() =>
			{
				var component = new What3WordsExtenderComponent();
				var writer = new StringWriter();
				// LicencedControl.Render writes only when IsLicenced() is true, and in the host
				// controls shown it returns false, so both calls add nothing to the writer.
				component.ToolStripButton.RenderControl(new HtmlTextWriter(writer));
				component.ControlDialog.RenderControl(new HtmlTextWriter(writer));
				return new[] { component.ToolStripButton.ID, component.ControlDialog.ID, writer.ToString() };
			});

			Assert.Equal("[\"What3WordsToolStripButton\",\"What3WordsDialog\",\"\"]", html);
		}
	}
}
