namespace Talbenor.WML.What3Words.Configuration.ServiceConfig
{
    /// <summary>
    /// Represents the configuration for WML to communicate with the what3words middleware service.
    /// </summary>
    public class What3WordsServiceConfiguration
    {
        /// <summary>
        /// The /what3words/ API key.
        /// </summary>
        public string ApiKey { get; set; }

        /// <summary>
        /// The URL from which to access web services.
        /// </summary>
        public string ApiEndpoint { get; set; }

        /// <summary>
        /// Timeout in seconds for the autosuggest service.
        /// </summary>
        public int AutoSuggestTimeout { get; set; }

        /// <summary>
        /// Timeout in seconds for the forward geocode service.
        /// </summary>
        public int ForwardGeocodeTimeout { get; set; }

        /// <summary>
        /// Timeout in seconds for the reverse geocode service.
        /// </summary>
        public int ReverseGeocodeTimeout { get; set; }

        public string Language { get; set; }

        public string ClipPolicy { get; set; }

        /// <summary>
        /// Nullable, so a NULL Count column stays distinct from zero.
        /// </summary>
        public int? Count { get; set; }

        public bool MultiLingualAutoSuggest { get; set; }

        /// <summary>
        /// FocusX and FocusY are nullable, so an unset focus is not confused with a zero
        /// coordinate. Each comes from its own ServiceConfig column.
        /// </summary>
        public decimal? FocusX { get; set; }

        public decimal? FocusY { get; set; }
    }
}
