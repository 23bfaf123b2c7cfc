/*
 * Holds the list of suggestions parsed from one autosuggest reply.
 */
using System.Collections.Generic;

namespace Talbenor.WML.What3Words.What3WordsService.AutoSuggest.Result
{
    public class AutoSuggestResult
    {
        public List<Suggestion> Suggestions { get; set; }
    }
}
