namespace Talbenor.WML.What3Words.What3WordsService
{
    using System.Net;

    /// <summary>
    /// The W3W service base.
    /// </summary>
    /// <typeparam name="TResult">Type of response value</typeparam>
    /// <exception cref="System.TimeoutException">Something went wrong and the service took too long to respond.</exception>
    /// <exception cref="System.Net.WebException">If something has gone wrong in attempting to access the service.</exception>
    /// @category Services
    public abstract class W3WServiceV3<TResult>
    {
        private const string DefaultLang = "en";
        private const string DefaultFormat = "json";
        private const int DefaultTimeout = 60;

        /// <summary>
        /// Gets the resource name.
        /// </summary>
        /// <returns>The resource name.</returns>
        public abstract string GetResourceName();

        /// <summary>
        /// Return result from string.
        /// </summary>
        /// <param name="result">Raw string response from service</param>
        /// <returns>The result object.</returns>
        public abstract TResult ResultFromString(string result);

        /// <summary>
        /// Initializes a new instance of the <see cref="W3WServiceV3{TResult}" /> class.
        /// </summary>
        /// <param name="httpEndpoint">The endpoint.</param>
        /// <param name="apiKey">The API key.</param>
        protected W3WServiceV3(string httpEndpoint, string apiKey)
        {
            this.Timeout = DefaultTimeout;
            this.HttpEndpoint = httpEndpoint;
            this.ApiKey = apiKey;
        }

        /// <summary>
        /// Gets the base URI.
        /// </summary>
        /// <returns>The base URI.</returns>
        protected virtual string GetBaseUri()
        {
            // Unlike the V2 class, this adds no display parameter. For example, endpoint "E/",
            // resource "forward" and key "K" give "E/forward?key=K&language=en&format=json";
            // values are not URL-encoded.
            return string.Format(
                "{0}{1}?key={2}{3}{4}",
                this.HttpEndpoint,
                this.GetResourceName(),
                this.ApiKey,
                this.GetLanguage(),
                this.GetFormat());
        }

        /// <summary>
        /// Gets the language.
        /// </summary>
        /// <returns>The language String.</returns>
        protected string GetLanguage()
        {
            var l = string.IsNullOrWhiteSpace(this.Language) ? DefaultLang : this.Language;
            // The query parameter is named "language" here, not "lang" as in W3WServiceV2. Blank
            // input falls back to "en".
            return string.Format("&language={0}", l);
        }

        /// <summary>
        /// Gets the format.
        /// </summary>
        /// <returns>The format String.</returns>
        protected string GetFormat()
        {
            var f = string.IsNullOrWhiteSpace(this.Format) ? DefaultFormat : this.Format;
            return string.Format("&format={0}", f);
        }

        /// <summary>
        /// Gets the response.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns>An instance of TResult.</returns>
        public virtual TResult GetResponse(string address)
        {
            // A new client per call is disposed afterwards; download failures propagate before any
            // parsing.
            using (var client = this.GetClient())
            {
                var rvStr = client.DownloadString(address);
                return this.ResultFromString(rvStr);
            }
        }

        /// <summary>
        /// Gets or sets the format.
        /// </summary>
        /// <value>The format.</value>
        public string Format { get; set; }

        /// <summary>
        /// Gets or sets the display.
        /// </summary>
        /// <value>The display.</value>
        public string Display { get; set; }

        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>The language.</value>
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets the endpoint.
        /// </summary>
        /// <value>The endpoint.</value>
        public string HttpEndpoint { get; set; }

        /// <summary>
        /// Gets or sets the API key.
        /// </summary>
        /// <value>The API key.</value>
        public string ApiKey { get; set; }

        /// <summary>
        /// Gets or sets the timeout.
        /// </summary>
        /// <value>The timeout.</value>
        public int Timeout { get; set; }

        /// <summary>
        /// Gets the client.
        /// </summary>
        /// <returns>The web client applied with timeout.</returns>
        protected virtual WebClient GetClient()
        {
            // The current Timeout, in seconds, is copied into each new client.
            return new TimeoutWebClient { Timeout = this.Timeout };
        }
    }
}
