/*
 * Calls What3WordsService inside the hosted sites and turns each JSON result back into its result
 * type. Forward geocoding is checked against the v3 site. Reverse geocoding runs against both the
 * v2 and v3 sites under de-DE, so a comma decimal separator must not break the request or parsing.
 * Autosuggest is checked once with the configured focus and count and once with a focus given by
 * the caller. Invalid words are expected to throw ArgumentException and leave a line in the site's
 * error log.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Newtonsoft.Json;
using Talbenor.WML.What3Words.What3WordsService.AutoSuggest.Result;
using Talbenor.WML.What3Words.What3WordsService.Geocode.Result;
using Xunit;

namespace Talbenor.WML.What3Words.Tests
{
	/// <summary>What3WordsService in the site, with the config of its database and the what3words API stand-in of the version it names.</summary>
	public class What3WordsServiceTests
	{
		[Fact]
		public void ForwardGeocodeGivesTheSquareOfTheAddressFromApiV3()
		{
			// The address carries a leading "///". The same words without it are refused in
			// InvalidWordsAreRefusedAndLogged.
			var result = JsonConvert.DeserializeObject<GeocodeResult>(Site.V3Debug.Value.Run(
				() => new What3WordsService.What3WordsService().ForwardGeocode("///cacu.lisu.zowa")));

			Assert.Equal("cacu.lisu.zowa", result.Words);
			// The expected centre is the midpoint of the bounds: (51.507 + 51.508) / 2 = 51.5075
			// and (-0.12 + -0.119) / 2 = -0.1195.
			Assert.Equal(new[] { 51.507m, -0.12m, 51.508m, -0.119m, 51.5075m, -0.1195m }, new[] {
				result.SouthWestBound.Latitude, result.SouthWestBound.Longitude, result.NorthEastBound.Latitude,
				result.NorthEastBound.Longitude, result.Centre.Latitude, result.Centre.Longitude });
		}

		[Fact]
		public void ReverseGeocodeGivesTheAddressOfTheSquareHoldingThePointFromApiV2AndV3UnderACommaDecimalCulture()
		{
			// Each site's ServiceConfig endpoint ends in its own version, v2 or v3, so this loop
			// covers both API versions.
			foreach (var site in new[] { Site.V2Release.Value, Site.V3Debug.Value })
			{
				var result = JsonConvert.DeserializeObject<GeocodeResult>(site.Run(() =>
				{
					Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
					return new What3WordsService.What3WordsService().ReverseGeocode(51.507168m, -0.119509m);
				}));

				Assert.Equal("cacu.lisu.zowa", result.Words);
				// Assert.InRange takes the value, then the low and high limits, so the point must
				// lie inside the returned square.
				Assert.InRange(51.507168m, result.SouthWestBound.Latitude, result.NorthEastBound.Latitude);
				Assert.InRange(-0.119509m, result.SouthWestBound.Longitude, result.NorthEastBound.Longitude);
			}
		}

		[Fact]
		public void AutoSuggestRanksTheConfigCountNearestTheFocusUnderACommaDecimalCulture()
		{
			// No focus given: the service hands on ServiceConfig's focus (51.507168, -0.119509) and count (3).
			var nearConfigFocus = JsonConvert.DeserializeObject<AutoSuggestResult>(Site.V3Debug.Value.Run(() =>
			{
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				return new What3WordsService.What3WordsService().AutoSuggest("///cacu.lisu.zo");
			}));
			var nearGivenFocus = JsonConvert.DeserializeObject<AutoSuggestResult>(Site.V2Release.Value.Run(() =>
			{
				Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
				return new What3WordsService.What3WordsService().AutoSuggestWithFocus("///cacu.lisu.zo", 51.5m, -9.99m);
			}));

			// Ranks are expected to run 1 to 3 in order of nearness, and the count of three comes
			// from ServiceConfig.
			Assert.Equal(new[] { "cacu.lisu.zowa 1", "cacu.lisu.zovu 2", "cacu.lisu.zowe 3" },
				nearConfigFocus.Suggestions.ConvertAll(s => s.Words + " " + s.Rank));
			Assert.Equal(new[] { "cacu.lisu.zoba", "cacu.lisu.zobe", "cacu.lisu.zobi" }, nearGivenFocus.Suggestions.ConvertAll(s => s.Words));
			// The caller's focus replaces the configured one, so different squares are expected
			// first.
			Assert.Equal(-0.1995m, nearGivenFocus.Suggestions[0].Location.Longitude);
		}

		[Fact]
		public void InvalidWordsAreRefusedAndLogged()
		{
			var site = Site.V3Debug.Value;

			// The ArgumentException is thrown in the site's domain and passes back through Run to
			// the test. Its message keeps the input as given, "///" included.
			var forward = Assert.Throws<ArgumentException>(() => site.Run(() => new What3WordsService.What3WordsService().ForwardGeocode("cacu.lisu.zowa")));
			var suggest = Assert.Throws<ArgumentException>(() => site.Run(() => new What3WordsService.What3WordsService().AutoSuggestSimple("///cac.lisu.zo")));

			Assert.Equal("Invalid words: cacu.lisu.zowa", forward.Message);
			Assert.Equal("Invalid words: ///cac.lisu.zo", suggest.Message);
			// This is the folder Utilities.GetErrorLogFolder names. ErrorReporter appends "source:
			// exception" lines to it, and Site.Start clears it with the rest of the site at the
			// start of a run.
			var log = File.ReadAllText(Path.Combine(site.Dir, "App_Data", "Logs", "ErrorLog.txt"));
			Assert.Contains("ForwardGeocode: System.ArgumentException: Invalid words: cacu.lisu.zowa", log);
			// The source logged for AutoSuggestSimple is "AutoSuggestion", not the method's own
			// name.
			Assert.Contains("AutoSuggestion: System.ArgumentException: Invalid words: ///cac.lisu.zo", log);
		}
	}
}
