/*
 * Holds one geocode reply: the three-word address, the south-west and north-east corners of its
 * square, and its centre point.
 */
using Talbenor.WML.What3Words.What3WordsService.AutoSuggest.Result;

namespace Talbenor.WML.What3Words.What3WordsService.Geocode.Result
{
    public class GeocodeResult
	{
		public string Words
		{
			get;
			set;
		}

		public LatLon SouthWestBound
		{
			get;
			set;
		}

		public LatLon NorthEastBound
		{
			get;
			set;
		}

		public LatLon Centre
		{
			get;
			set;
		}
	}
}
