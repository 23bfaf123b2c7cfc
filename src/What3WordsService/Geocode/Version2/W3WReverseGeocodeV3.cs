/*
 * Turns latitude and longitude into a three-word address using the "convert-to-3wa" resource and a
 * "&coordinates=" parameter. FromLatLon builds the query and GetResponse sends it.
 * ResultFromString reads "words", the corners from "square" and the centre from "coordinates" into
 * a GeocodeResult.
 */
using Talbenor.WML.What3Words.What3WordsService.AutoSuggest.Result;
using Newtonsoft.Json.Linq;
using System;
using Talbenor.WML.What3Words.What3WordsService.Geocode.Result;

namespace Talbenor.WML.What3Words.What3WordsService.Geocode.Version2
{
    public class W3WReverseGeocodeV3 : W3WServiceV3<GeocodeResult>, IW3WReverseGeocodeService
	{
		private const string ResourceName = "convert-to-3wa";

        public W3WReverseGeocodeV3(string httpEndpoint, string apiKey) 
			: base(httpEndpoint, apiKey)
        {
        }

        public override string GetResourceName()
		{
			return ResourceName;
		}

        /// <summary>
        /// The nested lookups throw if "square", "coordinates" or any corner field is absent, so a
        /// partial reply never produces a partial result.
        /// </summary>
        public override GeocodeResult ResultFromString(string result)
		{
			JObject responseObject = JObject.Parse(result);

			var res = new GeocodeResult
			{
				Words = responseObject["words"].Value<string>(),

				SouthWestBound = AutoSuggest.Result.LatLon.FromDecimalLatLon(
					responseObject["square"]["southwest"]["lat"].Value<decimal>(),
					responseObject["square"]["southwest"]["lng"].Value<decimal>()),

				NorthEastBound = AutoSuggest.Result.LatLon.FromDecimalLatLon(
					responseObject["square"]["northeast"]["lat"].Value<decimal>(),
					responseObject["square"]["northeast"]["lng"].Value<decimal>()),

				Centre = AutoSuggest.Result.LatLon.FromDecimalLatLon(
					responseObject["coordinates"]["lat"].Value<decimal>(),
					responseObject["coordinates"]["lng"].Value<decimal>())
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
			// Invariant formatting gives "&coordinates=51.5,-0.1" for lat 51.5 and lon -0.1,
			// keeping the comma as the only separator between the two values.
			return FormattableString.Invariant($"{GetBaseUri()}&coordinates={lat},{lon}");
		}
	}
}
