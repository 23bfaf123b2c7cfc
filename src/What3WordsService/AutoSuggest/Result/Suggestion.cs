/*
 * One autosuggest match: its words, rank, location and place, as parsed from the service's JSON
 * reply.
 */
namespace Talbenor.WML.What3Words.What3WordsService.AutoSuggest.Result
{
    public class Suggestion
    {
        public string Words { get; set; }
        public int Rank { get; set; }
        public LatLon Location { get; set; }
        public string Place { get; set; }
    }
}
