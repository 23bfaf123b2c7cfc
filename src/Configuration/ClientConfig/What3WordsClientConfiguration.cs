namespace Talbenor.WML.What3Words.Configuration.ClientConfig
{
    /// <summary>
    /// Represents the configuration for WML 
    /// </summary>
    public class What3WordsClientConfiguration
    {
        /// <summary>
        /// The URL from which to access web services.
        /// </summary>
        public string AutoSuggestServiceEndpoint { get; set; }

        /// <summary>
        /// The URL from which to access forward geocoding services.
        /// </summary>
        public string ForwardGeocodeServiceEndpoint { get; set; }

        /// <summary>
        /// The URL from which to access reverse geocoding services.
        /// </summary>
        public string ReverseGeocodeServiceEndpoint { get; set; }

        /// <summary>
        /// The URL of the button image.
        /// </summary>
        public string ButtonImageUrl { get; set; }

        /// <summary>
        /// The filename (without extension) of the map pin icon shown at the reverse geocoded location.
        /// </summary>
        public string MapPinIconName { get; set; }

        /// <summary>
        /// The EPSG code to determce the Geographic Lat/Long location from what3words.
        /// </summary>
        public string ServiceEpsgCode { get; set; }

        /// <summary>
        /// The zoom resolution used for forward geocoded locations.
        /// </summary>
        public decimal ForwardGeocodeZoomResolution { get; set; }
    }
}
