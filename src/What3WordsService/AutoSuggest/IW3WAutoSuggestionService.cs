/*
 * Contract for fetching autosuggest results for a fragment, either with no explicit focus or with
 * a given focus pair.
 */
using Talbenor.WML.What3Words.What3WordsService.AutoSuggest.Result;

namespace Talbenor.WML.What3Words.What3WordsService.AutoSuggest
{
    public interface IW3WAutoSuggestionService
    {
        AutoSuggestResult GetSuggestions(string fragment);
        AutoSuggestResult GetSuggestionsWithFocus(string fragment, decimal focusX, decimal focusY);
    }
}
