namespace Talbenor.WML.What3Words.What3WordsService
{
    using System;
    using System.Net;

    /// <summary>
    /// The timeout web client.
    /// </summary>
    /// @category Services
    public class TimeoutWebClient : WebClient
    {
        /// <summary>
        /// Gets or sets the timeout value.
        /// Value is in seconds.
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// Gets the web request.
        /// </summary>
        /// <param name="uri">The uri.</param>
        /// <returns>A web request with the timeout applied.</returns>
        protected override WebRequest GetWebRequest(Uri uri)
        {
            var w = base.GetWebRequest(uri);
            if (w != null)
            {
                // Seconds are converted to the milliseconds WebRequest expects; for example, 60
                // becomes 60000. Zero and negative values pass through unchanged, so -1 stays
                // infinite. Values above 2147483 overflow int.
                w.Timeout = this.Timeout > 0 ? this.Timeout * 1000 : this.Timeout;
            }

            return w;
        }
    }
}
