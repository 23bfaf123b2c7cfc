/*
 * Queries the autosuggest service and turns its JSON reply into an AutoSuggestResult. A query URL
 * is built by concatenating the addr, clip and count parameters, plus an optional focus, onto
 * GetBaseUri from the W3WServiceV2 base class. The finished URL is passed to the inherited
 * GetResponse. ResultFromString is the override that parses a reply string into suggestions.
 * GetResourceName picks the multilingual resource when MultiLingual is set.
 */
using Talbenor.WML.What3Words.What3WordsService.AutoSuggest.Result;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Talbenor.WML.What3Words.What3WordsService.AutoSuggest.Version2
{
    public class W3WAutoSuggestV2 : W3WServiceV2<AutoSuggestResult>, IW3WAutoSuggestionService
    {
        private const string ResourceName = "autosuggest";
        private const string MultiLingualResourceName = "autosuggest-ml";
        private const string DefaultClipPolicy = "none";
        private const int DefaultCount = 3;

        public bool MultiLingual { get; set; }
        public string ClipPolicy { get; set; }
        public int? Count { get; set; }
        public decimal? FocusX { get; set; }
        public decimal? FocusY { get; set; }
        public W3WAutoSuggestV2(string httpEndpoint, string apiKey) 
            : base(httpEndpoint, apiKey)
        {
        }

        private string GenerateQueryAddress(string fragment)
        {
            return string.Format("{0}{1}{2}{3}",
                GetBaseUri(),
                GetAddr(fragment),
                GetClipPolicy(),
                GetCount());
        }

        private string GetAddr(string fragment)
        {
            // Each parameter piece begins with an ampersand and is appended straight after
            // GetBaseUri's result; the fragment is inserted exactly as given.
            return string.Format("&addr={0}", fragment);
        }

        private string GetCount()
        {
            // A null Count falls back to 3. For example, Count = null gives "&count=3", and Count
            // = 5 gives "&count=5".
            int count = Count ?? DefaultCount;
            return string.Format("&count={0}", count);
        }

        private string GetClipPolicy()
        {
            // A null, empty or whitespace-only ClipPolicy falls back to "none", giving
            // "&clip=none".
            string clipPolicy = ((string.IsNullOrWhiteSpace(ClipPolicy) ?
                                                                DefaultClipPolicy
                                                                : ClipPolicy));
            return string.Format("&clip={0}", clipPolicy);
        }

        private string GenerateQueryAddress(string fragment, decimal focusX, decimal focusY)
        {
            // The invariant culture keeps a period as the decimal separator. For example,
            // 51.507168 and -0.119509 give "&focus=51.507168,-0.119509" even where the current
            // culture would write commas.
            return string.Format(CultureInfo.InvariantCulture, "{0}&focus={1},{2}", GenerateQueryAddress(fragment), focusX, focusY);
        }

        public override string GetResourceName()
        {
            // MultiLingual switches the resource from "autosuggest" to "autosuggest-ml".
            return MultiLingual ? MultiLingualResourceName : ResourceName;
        }

        public override AutoSuggestResult ResultFromString(string result)
        {
            List<Suggestion> suggestions = GetResultSuggestions(result);

            return new AutoSuggestResult { Suggestions = suggestions };
        }

        private List<Suggestion> GetResultSuggestions(string result)
        {
            JObject resultObj = JObject.Parse(result);

            // Each element of the reply's "suggestions" array becomes a Suggestion. The geometry
            // lat and lng values are read as decimals into Location.
            var convertedSuggestions = resultObj["suggestions"].Select(suggestion =>
                new Suggestion
                {
                    Words = suggestion["words"].Value<string>(),
                    Rank = suggestion["rank"].Value<int>(),
                    Place = suggestion["place"].Value<string>(),
                    Location = LatLon.FromDecimalLatLon(suggestion["geometry"]["lat"].Value<decimal>(),
                                                        suggestion["geometry"]["lng"].Value<decimal>())
                });

            // ToList runs the lazy projection here, so any conversion error surfaces inside
            // ResultFromString rather than later.
            return convertedSuggestions.ToList();
        }

        public AutoSuggestResult GetSuggestions(string fragment)
        {
            string uri;
            // The configured focus is sent only when both coordinates are set. If only one is set,
            // it is ignored and no focus parameter is added.
            if(FocusX.HasValue && FocusY.HasValue )
            {
                uri = GenerateQueryAddress(fragment, FocusX.Value, FocusY.Value);
            }
            else
            {
                uri = GenerateQueryAddress(fragment);
            }
            return GetResponse(uri);
        }
        
        public AutoSuggestResult GetSuggestionsWithFocus(string fragment, decimal focusX, decimal focusY)
        {
            // Explicit coordinates here always take precedence over the FocusX and FocusY
            // properties.
            string uri = GenerateQueryAddress(fragment, focusX, focusY);

            return GetResponse(uri);
        }
    }
}
