/*
 * Connector for configuration reads; it inherits all its behaviour from DbDatabase unchanged.
 */
using Talbenor.DataAccess;

namespace Talbenor.WML.What3Words.Configuration
{
    public class What3WordsConfigDatabaseConnector : DbDatabase
    {
    }
}
