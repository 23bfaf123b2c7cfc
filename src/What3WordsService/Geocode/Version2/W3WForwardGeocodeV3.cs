/*
 * Turns a three-word address into coordinates using the "convert-to-coordinates" resource and a
 * "&words=" parameter. It replaces the inherited base URI with its own layout. ResultFromString
 * reads the corners from "square" and the centre from "coordinates", mapping them into the same
 * GeocodeResult shape as the older client.
 */
using Talbenor.WML.What3Words.What3WordsService.AutoSuggest.Result;
using Newtonsoft.Json.Linq;
using Talbenor.WML.What3Words.What3WordsService.Geocode.Result;

namespace Talbenor.WML.What3Words.What3WordsService.Geocode.Version2
{
    public class W3WForwardGeocodeV3 : W3WServiceV2<GeocodeResult>, IW3WForwardGeocodeService
	{
		private const string ResourceName = "convert-to-coordinates";

        public W3WForwardGeocodeV3(string httpEndpoint, string apiKey) 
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
			return $"{GetBaseUri()}&words={w3wAddress}";
		}

		protected override string GetBaseUri()
		{
			// The resource name is appended straight after HttpEndpoint, so the endpoint must end
			// with a slash; a value ending in "v3/" yields "…v3/convert-to-coordinates?key=…"
			// followed by the format parameter.
			return $"{HttpEndpoint}{GetResourceName()}?key={ApiKey}{GetFormat()}";
		}

		public override string GetResourceName()
		{
			return ResourceName;
		}

		/// <summary>
		/// A missing "square" or "coordinates" key, or any nested key, makes the chained indexers
		/// throw.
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
	}
}
