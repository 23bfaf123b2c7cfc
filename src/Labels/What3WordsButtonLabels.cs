/*
 * Toolstrip button labels, read from resources at construction with what3words as each default and
 * serialized under camel-case JSON names.
 */
using System.Web;

using Newtonsoft.Json;

namespace Talbenor.WML.What3Words.Labels
{
	public class What3WordsButtonLabels : What3WordsLabelBase
	{
		[JsonProperty("buttonTooltip")]
		public string ButtonTooltip { get; set; }

		[JsonProperty("buttonAltText")]
		public string ButtonAltText { get; set; }

		public What3WordsButtonLabels()
		{
			ButtonTooltip = GetText("ButtonTooltip", "what3words");
			ButtonAltText = GetText("ButtonAltText", "what3words");
		}
	}
}
