/*
 * Loads the client configuration from the ClientConfig table, and Dapper maps each selected column
 * by name onto What3WordsClientConfiguration. Every Build call gets a new connection from
 * What3WordsConfigDatabaseConnector for ProviderName, opens it, runs the query and disposes the
 * connection when the using block ends. The first row is returned, or null when the table is
 * empty.
 */
using Talbenor.WML.What3Words.Configuration;
using Dapper;
using System;
using System.Data.Common;
using System.Linq;

namespace Talbenor.WML.What3Words.Configuration.ClientConfig
{
    public class SQLiteClientConfigBuildCommand : IBuildCommand<What3WordsClientConfiguration>
    {
        private What3WordsConfigDatabaseConnector dbFactory;
        public string ConnectionString { get; set; }
        public string ProviderName { get; set; }

        public SQLiteClientConfigBuildCommand(string connectionString, string providerName)
        {
            ConnectionString = connectionString;
            ProviderName = providerName;

            dbFactory = new What3WordsConfigDatabaseConnector();
        }

        public What3WordsClientConfiguration Build()
        {
            using (var connection = dbFactory.GetDbConnection(ConnectionString, ProviderName))
            {
                if (connection != null)
                {
                    // The connection string is set explicitly before Open, so the public, settable
                    // ConnectionString property in effect at Build time is the one used.
                    connection.ConnectionString = ConnectionString;
                    connection.Open();
                    // The anonymous object is handed to Dapper as the query's parameter object.
                    var settings = connection.Query<What3WordsClientConfiguration>(
                        "SELECT AutoSuggestServiceEndpoint,\r\n" +
                            "ForwardGeocodeServiceEndpoint,\r\n" +
                            "ReverseGeocodeServiceEndpoint,\r\n" +
                            "ButtonImageUrl,\r\n" +
                            "MapPinIconName,\r\n" +
                            "ServiceEpsgCode,\r\n" +
                            "ForwardGeocodeZoomResolution\r\n" +
                        "FROM ClientConfig",
                        new
                        {
                            AutoSuggestServiceEndpoint = (string)null,
                            ForwardGeocodeServiceEndpoint = (string)null,
                            ReverseGeocodeServiceEndpoint = (string)null,
                            ButtonImageUrl = (string)null,
                            MapPinIconName = (string)null,
                            ServiceEpsgCode = "EPSG:4326",
                            ForwardGeocodeZoomResolution = 10m
                        }
                    );
                    return settings.FirstOrDefault();
                }

                // A using block accepts a null connection and skips disposal, so this throw is
                // reached only when the connector returned no connection. The message names the
                // provider involved.
                throw new Exception(String.Format("Unable to get {0} database connection from DbProviderFactory.", ProviderName));
            }
        }
    }
}
