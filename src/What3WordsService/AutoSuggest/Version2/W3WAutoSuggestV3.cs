/*
 * Builds autosuggest query URLs from a words fragment, an optional clip policy and optional focus
 * coordinates, sends them through the inherited GetResponse, and turns the JSON reply into an
 * AutoSuggestResult. The query is always assembled in the same order: base URI, then "&input="
 * with the fragment, then the clip policy, then the focus if there is one. GetSuggestions takes
 * its focus from the FocusX and FocusY properties, while GetSuggestionsWithFocus takes it from its
 * arguments. ResultFromString reads each entry of the "suggestions" array into a Suggestion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Talbenor.WML.What3Words.What3WordsService.AutoSuggest.Result;
using Newtonsoft.Json.Linq;

namespace Talbenor.WML.What3Words.What3WordsService.AutoSuggest.Version2
{
	public class W3WAutoSuggestV3 : W3WServiceV3<AutoSuggestResult>, IW3WAutoSuggestionService
	{
        private const string ResourceName = "autosuggest";
		private const string DefaultClipPolicy = "";
		private const int DefaultCount = 3;
		public int? Count
		{
			get; set;
		}

		public decimal? FocusX
		{
			get; set;
		}

		public decimal? FocusY
		{
			get; set;
		}

		public string ClipPolicy
		{
			get; set;
		}

        public W3WAutoSuggestV3(string httpEndpoint, string apiKey) 
			: base(httpEndpoint, apiKey)
		{
		}

		private string GenerateQueryAddress(string fragment)
		{
			return $"{GetBaseUri()}{GetAddr(fragment)}{GetClipPolicy()}";
        }

        private string GetAddr(string fragment)
        {
            return $"&input={fragment}";
        }

        private string GetClipPolicy()
		{
			// A blank ClipPolicy adds the default; any other value is added after a new "&", so it
			// must already be a full parameter such as "a=b", which becomes "&a=b".
			string clipPolicy = (string.IsNullOrWhiteSpace(ClipPolicy)) ? DefaultClipPolicy : $"&{ClipPolicy}";

			return clipPolicy;
        }

        /// <summary>
        /// Invariant formatting keeps a dot as the decimal separator, so the comma between the two
        /// values is the only comma; focusX 51.5 and focusY -0.12 give "&amp;focus=51.5,-0.12"
        /// under any culture.
        /// </summary>
        private string GenerateQueryAddress(string fragment, decimal focusX, decimal focusY)
            => FormattableString.Invariant($"{GenerateQueryAddress(fragment)}&focus={focusX},{focusY}");

		public override string GetResourceName()
		{
			return ResourceName;
		}

        public override AutoSuggestResult ResultFromString(string result)
		{
			List<Suggestion> suggestions = GetResultSuggestions(result);

			var outcome = new AutoSuggestResult
			{
				Suggestions = suggestions
			};

			return outcome;
        }

		private List<Suggestion> GetResultSuggestions(string result)
		{
			// JObject.Parse throws on text that is not a JSON object, and the query fails if the
			// "suggestions" key is missing, so a malformed reply raises an exception instead of
			// returning an empty list.
			JObject responseObject = JObject.Parse(result);

			IEnumerable<Suggestion> suggestions = from JToken suggestion
				in responseObject["suggestions"]
					select new Suggestion
					{
						// Each suggestion must carry "words", "rank" and "nearestPlace"; "rank"
						// has to convert to an int.
						Words = suggestion["words"].Value<string>(),
						Rank = suggestion["rank"].Value<int>(),
						Place = suggestion["nearestPlace"].Value<string>()
					};
			return suggestions.ToList();
		}

		public AutoSuggestResult GetSuggestions(string fragment)
		{
			string queryAddress;
			// The focus is sent only when both properties have values; if just one is set, it is
			// ignored and no focus is sent.
			if (FocusX.HasValue && FocusY.HasValue)
			{
				queryAddress = GenerateQueryAddress(fragment, FocusX.Value, FocusY.Value);
			}
			else
			{
				queryAddress = GenerateQueryAddress(fragment);
			}

			return GetResponse(queryAddress);
        }

		public AutoSuggestResult GetSuggestionsWithFocus(string fragment, decimal focusX, decimal focusY)
		{
			string queryAddress = GenerateQueryAddress(fragment, focusX, focusY);

			return GetResponse(queryAddress);
		}
	}
}
