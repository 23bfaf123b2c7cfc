/*
 * Exposes forward geocoding, reverse geocoding and four autosuggest calls as script-callable web
 * methods over HTTP GET. Word inputs are first checked against a regex; on failure the error is
 * logged and an ArgumentException is thrown. Each call loads configuration through a
 * cache-or-build factory that draws on a SQLite connection string. It then creates a fresh client,
 * choosing the v3 or v2 class from the endpoint suffix, and hands the request to it.
 */
using Talbenor.WML.What3Words.Cache;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Services;
using System.Web.Script.Serialization;
using System.Web.Script.Services;
using Talbenor.Util;
using Talbenor.WML.What3Words.What3WordsService.Geocode;
using Talbenor.WML.What3Words.Configuration;
using Talbenor.WML.What3Words.What3WordsService.Geocode.Result;
using Talbenor.WML.What3Words.Configuration.ServiceConfig;
using System.ComponentModel.Design;
using Talbenor.Web.UI.Common.Util;
using Talbenor.WML.What3Words.What3WordsService.AutoSuggest;
using Talbenor.WML.What3Words.What3WordsService.AutoSuggest.Result;

namespace Talbenor.WML.What3Words.What3WordsService {
	[WebService(Namespace = "http://tempuri.org/")]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
	[System.Web.Script.Services.ScriptService]
	[ToolboxItem(false)]
	public class What3WordsService : System.Web.Services.WebService
	{
        /// <summary>
        /// A full address must be "///" followed by three dot-separated groups of four or more
        /// ASCII letters; "///abcd.efgh.ijkl" matches, while "///abc.efgh.ijkl" and
        /// "abcd.efgh.ijkl" do not.
        /// </summary>
        private const string ValidateWordsPattern = @"^\/\/\/[a-zA-Z]{4,}\.[a-zA-Z]{4,}\.[a-zA-Z]{4,}$";
		/// <summary>
		/// The third group needs only one letter, so a partly typed address such as
		/// "///abcd.efgh.i" is accepted for suggestions.
		/// </summary>
		private const string ValidateAutoSuggestPattern = @"^\/\/\/[a-zA-Z]{4,}\.[a-zA-Z]{4,}\.[a-zA-Z]+$";

		[WebMethod]
		[ScriptMethod(UseHttpGet = true)]
		public GeocodeResult ForwardGeocode(string words)
		{
			string wordAddress = ValidateWords(words);
			// Validation has already required a leading "///", so the first three characters are
			// removed; "///abcd.efgh.ijkl" is sent as "abcd.efgh.ijkl".
			if((wordAddress.Length > 0) && (wordAddress.Contains("///")))
			{
				wordAddress = wordAddress.Remove(0, 3);
			}

			IW3WForwardGeocodeService service = GetForwardGeocodeService();

			return service.GetLatLon(wordAddress);
        }

        private string ValidateWords(string words)
        {
            Regex wordsRegex = new Regex(ValidateWordsPattern);
			// A null input makes IsMatch throw ArgumentNullException before the validation message
			// can be logged.
			bool isValidWord = wordsRegex.IsMatch(words);

			if (!isValidWord)
			{
				// HandleInvalidWords always throws, so the input is returned, unchanged, only when
				// it matched.
				HandleInvalidWords(words, "ForwardGeocode");
			}

			return words;
        }

		private void HandleInvalidWords(string words, string method)
		{
			ArgumentException exception = new ArgumentException($"Invalid words: {words}");
			// The error is logged under the given method name before it is thrown, so the log
			// records rejected input even though the caller only sees the exception.
			ErrorReporter.WriteError(method, exception, Utilities.GetErrorLogFolder());

			throw exception;
		}

		[WebMethod]
		[ScriptMethod(UseHttpGet = true)]
		public GeocodeResult ReverseGeocode(decimal lat, decimal lon)
		{
			IW3WReverseGeocodeService service = GetReverseGeocodeService();
			// Latitude and longitude are passed on without any range check.
			return service.FromLatLon(lat, lon);
		}

        [WebMethod]
		[ScriptMethod(UseHttpGet = true)]
		public AutoSuggestResult AutoSuggestWithFocus(string fragment, decimal focusX, decimal focusY)
        {
			string validatedFragment = ValidateAutoSuggest(fragment);

            IW3WAutoSuggestionService service = GetAutoSuggestService();
            // The focus arguments are used in place of any focus held in configuration.
            return service.GetSuggestionsWithFocus(validatedFragment, focusX, focusY);
        }

		private string ValidateAutoSuggest(string wordsFragment)
		{
			Regex wordsRegex = new Regex(ValidateAutoSuggestPattern);
			bool isValidWord = wordsRegex.IsMatch(wordsFragment);

			if (!isValidWord)
			{
				HandleInvalidWords(wordsFragment, "AutoSuggestion");
			}

			return wordsFragment;
		}

		[WebMethod]
		[ScriptMethod(UseHttpGet = true)]
		public AutoSuggestResult AutoSuggest(string fragment)
        {
			string validatedFragment = ValidateAutoSuggest(fragment);
			
			IW3WAutoSuggestionService service = GetAutoSuggestService();
            // Here the client's focus comes from configuration, set in GetAutoSuggestService, so
            // suggestions can still be focused without any focus argument.
            return service.GetSuggestions(validatedFragment);
        }

		[WebMethod]
		[ScriptMethod(UseHttpGet = true)]
		public List<string> AutoSuggestSimple(string fragment)
		{
			string validatedFragment = ValidateAutoSuggest(fragment);
			
			IW3WAutoSuggestionService service = GetAutoSuggestService();
			AutoSuggestResult result = service.GetSuggestions(validatedFragment);

			// Only the word strings are kept; rank and nearest place are dropped.
			return result.Suggestions.Select(suggestion => suggestion.Words).ToList();
		}

		[WebMethod]
		[ScriptMethod(UseHttpGet = true)]
		public List<string> AutoSuggestSimpleWithFocus(string fragment, decimal focusX, decimal focusY)
        {
			string validatedFragment = ValidateAutoSuggest(fragment);

			IW3WAutoSuggestionService service = GetAutoSuggestService();
			AutoSuggestResult result = service.GetSuggestionsWithFocus(validatedFragment, focusX, focusY);

			return result.Suggestions.Select(suggestion => suggestion.Words).ToList();
        }

		private IW3WAutoSuggestionService GetAutoSuggestService()
        {
			What3WordsServiceConfiguration config = GetConfig();

			// This stays null when the endpoint ends in neither "v3/" nor "v2/".
			IW3WAutoSuggestionService service = null;
			// Lowercasing makes the suffix test case-insensitive, so "V3/" also matches, while the
			// client still receives the endpoint in its original case.
			string endPoint = config.ApiEndpoint.ToLower();
			if (endPoint.EndsWith("v3/"))
			{
				service = new AutoSuggest.Version2.W3WAutoSuggestV3(config.ApiEndpoint, config.ApiKey)
				{
					Timeout = config.AutoSuggestTimeout,
					Language = config.Language,
					ClipPolicy = config.ClipPolicy,
					Count = config.Count,
					FocusX = config.FocusX,
					FocusY = config.FocusY
				};
			}
			else if (endPoint.EndsWith("v2/"))
			{
				// Only the v2 client is given the MultiLingual setting.
				service = new AutoSuggest.Version2.W3WAutoSuggestV2(config.ApiEndpoint, config.ApiKey)
				{
					Timeout = config.AutoSuggestTimeout,
					Language = config.Language,
					ClipPolicy = config.ClipPolicy,
					MultiLingual = config.MultiLingualAutoSuggest,
					Count = config.Count,
					FocusX = config.FocusX,
					FocusY = config.FocusY
				};
			}

			return service;
        }

		private static What3WordsServiceConfiguration GetConfig()
		{
			ICache<What3WordsServiceConfiguration> cache = GetCache();
            IBuildCommand<What3WordsServiceConfiguration> buildCommand = GetConfigBuildCommand();
			CacheOrBuildFactory<What3WordsServiceConfiguration> factory = GetFactory(cache, buildCommand);

			// Configuration is requested under this fixed key on every call, and the cache and
			// build command are created each time.
			return factory.Get("w3w_wml_service_config");
		}

		private static CacheOrBuildFactory<What3WordsServiceConfiguration> GetFactory(ICache<What3WordsServiceConfiguration> cache, IBuildCommand<What3WordsServiceConfiguration> buildCommand)
		{
            return new CacheOrBuildFactory<What3WordsServiceConfiguration>(cache, buildCommand);
        }

		private static IBuildCommand<What3WordsServiceConfiguration> GetConfigBuildCommand()
		{
			// ConnectionStrings returns null for a missing "What3WordsConfig" entry, so reading
			// ConnectionString then throws.
			ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings["What3WordsConfig"];
			return new SQLiteServiceConfigBuildCommand(setting.ConnectionString, setting.ProviderName);
        }

        private static ICache<What3WordsServiceConfiguration> GetCache()
		{
			return new HttpContextCache<What3WordsServiceConfiguration>();
		}

		/// <summary>
		/// This is virtual, so a derived service can supply a different forward geocoding client.
		/// </summary>
		protected virtual IW3WForwardGeocodeService GetForwardGeocodeService()
        {
			What3WordsServiceConfiguration config = GetConfig();

			IW3WForwardGeocodeService service = null;
			string endPoint = config.ApiEndpoint.ToLower();
			// The "v3/" suffix is checked before "v2/", and an endpoint matching neither leaves
			// the service null.
			if (endPoint.EndsWith("v3/"))
			{
				service = new Geocode.Version2.W3WForwardGeocodeV3(config.ApiEndpoint, config.ApiKey)
				{
					Timeout = config.ForwardGeocodeTimeout,
					Language = config.Language
				};
			}
			else if (endPoint.EndsWith("v2/"))
			{
				service = new Geocode.Version2.W3WForwardGeocodeV2(config.ApiEndpoint, config.ApiKey)
				{
					Timeout = config.ForwardGeocodeTimeout,
					Language = config.Language
				};
			}

			return service;
		}

		protected virtual IW3WReverseGeocodeService GetReverseGeocodeService()
        {
			What3WordsServiceConfiguration config = GetConfig();
			
			IW3WReverseGeocodeService service = null;
			string endpoint = config.ApiEndpoint.ToLower();
			// Uses the same suffix rule as the other selectors, and reads its timeout from the
			// reverse geocoding setting.
			if (endpoint.EndsWith("v3/"))
			{
				service = new Geocode.Version2.W3WReverseGeocodeV3(config.ApiEndpoint, config.ApiKey)
				{
					Timeout = config.ReverseGeocodeTimeout,
					Language = config.Language
				};
			}
			else if (endpoint.EndsWith("v2/"))
			{
				service = new Geocode.Version2.W3WReverseGeocodeV2(config.ApiEndpoint, config.ApiKey)
				{
					Timeout = config.ReverseGeocodeTimeout,
					Language = config.Language
				};
			}

			return service;
		}
	}
}
