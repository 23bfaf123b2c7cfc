/*
 * Turns a three-word address into coordinates. GetLatLon adds "&addr=" and the address to the
 * inherited base URI, and GetResponse sends the request. ResultFromString then maps the reply's
 * "words", its "bounds" corners and its "geometry" centre into a GeocodeResult.
 */
using Newtonsoft.Json.Linq;
using Talbenor.WML.What3Words.What3WordsService.Geocode.Result;

namespace Talbenor.WML.What3Words.What3WordsService.Geocode.Version2
{
    public class W3WForwardGeocodeV2 : W3WServiceV2<GeocodeResult>, IW3WForwardGeocodeService
    {
        private const string ResourceName = "forward";

        public W3WForwardGeocodeV2(string httpEndpoint, string apiKey) 
			: base(httpEndpoint, apiKey)
        {
        }

		public GeocodeResult GetLatLon(string w3wAddress)
		{
			string queryAddress = GenerateQueryAddress(w3wAddress);
			return GetResponse(queryAddress);
		}

		private string GenerateQueryAddress(string w3wAddress)
		{
			// The address is appended to the base URI as given, so any "///" prefix must already
			// be removed.
			return $"{GetBaseUri()}&addr={w3wAddress}";
		}

        public override string GetResourceName()
		{
			return ResourceName;
		}

        /// <summary>
        /// Every lookup chains indexers on the parsed object, so if "bounds", "geometry" or any
        /// nested key is missing, an exception is thrown rather than a partly filled result being
        /// returned.
        /// </summary>
        public override GeocodeResult ResultFromString(string result)
		{
			JObject responseObject = JObject.Parse(result);

			var res = new GeocodeResult
			{
				Words = responseObject["words"].Value<string>(),

				SouthWestBound = AutoSuggest.Result.LatLon.FromDecimalLatLon(
					responseObject["bounds"]["southwest"]["lat"].Value<decimal>(),
					responseObject["bounds"]["southwest"]["lng"].Value<decimal>()),

				NorthEastBound = AutoSuggest.Result.LatLon.FromDecimalLatLon(
					responseObject["bounds"]["northeast"]["lat"].Value<decimal>(),
					responseObject["bounds"]["northeast"]["lng"].Value<decimal>()),

				Centre = AutoSuggest.Result.LatLon.FromDecimalLatLon(
					responseObject["geometry"]["lat"].Value<decimal>(),
					responseObject["geometry"]["lng"].Value<decimal>())
            };

			return res;
		}
    }
}
