/*
 * Contract that turns an address string into a GeocodeResult.
 */
using Talbenor.WML.What3Words.What3WordsService.Geocode.Result;

namespace Talbenor.WML.What3Words.What3WordsService.Geocode
{
    public interface IW3WForwardGeocodeService
    {
        GeocodeResult GetLatLon(string w3wAddress);
    }
}
