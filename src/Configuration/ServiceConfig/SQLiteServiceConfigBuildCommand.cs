/*
 * Loads the service configuration from the ServiceConfig table, and Dapper maps each selected
 * column by name onto What3WordsServiceConfiguration. Each Build call asks
 * What3WordsConfigDatabaseConnector for a connection of the ProviderName type, opens it, reads and
 * disposes it when the using block closes. The first row is returned, or null when the table holds
 * none. An exception naming the provider is thrown when the connector yields no connection.
 */
using Talbenor.WML.What3Words.Configuration;
using Dapper;
using System;
using System.Data.Common;
using System.Linq;

namespace Talbenor.WML.What3Words.Configuration.ServiceConfig
{
    public class SQLiteServiceConfigBuildCommand : IBuildCommand<What3WordsServiceConfiguration>
    {
        private What3WordsConfigDatabaseConnector dbFactory;

        public string ProviderName { get; set; }
        public string ConnectionString { get; set; }

        public SQLiteServiceConfigBuildCommand(string connectionString, string providerName)
        {
            ConnectionString = connectionString;
            ProviderName = providerName;

            dbFactory = new What3WordsConfigDatabaseConnector();
        }

        public What3WordsServiceConfiguration Build()
        {
            using (var connection = dbFactory.GetDbConnection(ConnectionString, ProviderName))
            {
                if (connection != null)
                {
                    // The connection string is assigned again before Open, so the connection uses
                    // this command's ConnectionString property, which can be changed after
                    // construction.
                    connection.ConnectionString = ConnectionString;
                    connection.Open();

                    // Dapper receives the anonymous object as the command's parameter object. The
                    // selected columns fill the properties of the same names.
                    var settings = connection.Query<What3WordsServiceConfiguration>(
                        "SELECT ApiKey, \r\n" +
                            "ApiEndpoint, \r\n" +
                            "AutoSuggestTimeout, \r\n" +
                            "ForwardGeocodeTimeout, \r\n" +
                            "ReverseGeocodeTimeout,\r\n" +
                            "Language,\r\n" +
                            "ClipPolicy,\r\n" +
                            "Count,\r\n" +
                            "MultiLingualAutoSuggest,\r\n" +
                            "FocusX,\r\n" +
                            "FocusY\r\n" +
                        "FROM ServiceConfig",
                        new
                        {
                            ApiKey = (string)null,
                            ApiEndpoint = (string)null,
                            AutoSuggestTimeout = 60,
                            ForwardGeocodeTimeout = 60,
                            ReverseGeocodeTimeout = 60,
                            Language = (string)null,
                            ClipPolicy = (string)null,
                            Count = (int?)3,
                            MultiLingualAutoSuggest = false,
                            FocusX = 51.507168m,
                            FocusY = (decimal?)-0.119509m
                        }
                    );
                    // FirstOrDefault makes only the first row count; further rows are ignored, and
                    // an empty table gives null.
                    return settings.FirstOrDefault();
                }

                // A using block tolerates a null connection, so control reaches this throw only
                // when the connector returned none.
                throw new Exception(String.Format("Unable to get {0} database connection from DbProviderFactory.", ProviderName));
            }
        }
    }
}
