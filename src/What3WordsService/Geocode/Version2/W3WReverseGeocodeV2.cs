/*
 * Turns latitude and longitude into a three-word address. FromLatLon builds a query with a
 * "&coords=" parameter and passes it to GetResponse. ResultFromString reads "words", the "bounds"
 * corners and the "geometry" centre into a GeocodeResult, using the same layout as the forward
 * client.
 */
using Newtonsoft.Json.Linq;
using System;
using Talbenor.WML.What3Words.What3WordsService.Geocode.Result;

namespace Talbenor.WML.What3Words.What3WordsService.Geocode.Version2
{
    public class W3WReverseGeocodeV2 : W3WServiceV2<GeocodeResult>, IW3WReverseGeocodeService
    {
        private const string ResourceName = "reverse";

        public W3WReverseGeocodeV2(string httpEndpoint, string apiKey) 
			: base(httpEndpoint, apiKey)
        {
        }

        public override string GetResourceName()
		{
			return ResourceName;
		}

        /// <summary>
        /// Any missing key in the chain makes the lookup throw, so a reply lacking the square or
        /// centre raises an exception.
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

		public GeocodeResult FromLatLon(decimal lat, decimal lon)
		{
			string queryAddress = GenerateQueryAddress(lat, lon);
			return GetResponse(queryAddress);
		}

		private string GenerateQueryAddress(decimal lat, decimal lon)
		{
			// Invariant formatting keeps a dot as the decimal separator, so lat 51.5 and lon -0.1
			// become "&coords=51.5,-0.1" whatever the thread culture.
			return FormattableString.Invariant($"{GetBaseUri()}&coords={lat},{lon}");
		}
	}
}
