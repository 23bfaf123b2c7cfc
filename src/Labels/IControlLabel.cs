/*
 * Contract exposing two read-only resource strings, a prefix and a base.
 */
namespace Talbenor.WML.What3Words.Labels
{
    public interface IControlLabel
    {
        string ResourcePrefix { get; }
        string ResourceBase { get; }
    }
}
