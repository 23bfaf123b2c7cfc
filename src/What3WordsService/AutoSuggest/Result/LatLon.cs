/*
 * A latitude and longitude pair. FromDecimalLatLon builds one from two decimals, latitude first,
 * which is how suggestion geometry is converted.
 */
namespace Talbenor.WML.What3Words.What3WordsService.AutoSuggest.Result
{
    public class LatLon
    {
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }

        public static LatLon FromDecimalLatLon(decimal lat, decimal lon)
        {
            return new LatLon
            {
                Latitude = lat,
                Longitude = lon
            };
        }
    }
}
