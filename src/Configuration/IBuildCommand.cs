namespace Talbenor.WML.What3Words.Configuration
{
    /// <summary>
    /// Covariant, so a command that builds a derived type can stand in where a base-type command is
    /// expected.
    /// </summary>
    public interface IBuildCommand<out TResult>
    {
        /// <summary>
        /// Builds the configuration.
        /// </summary>
        /// <returns>TResult</returns>
        TResult Build();
    }
}
