/*
 * Dialog labels, each filled from resources in the constructor with an English default passed
 * alongside the key, then serialized into the dialog's client configuration.
 */
using System.Web;

using Newtonsoft.Json;

namespace Talbenor.WML.What3Words.Labels
{
	public class What3WordsDialogLabels : What3WordsLabelBase
	{
		/// <summary>
		/// These JSON names, not the property names, become the keys of the labels object built by
		/// What3WordsDialog.GetLabels.
		/// </summary>
		[JsonProperty("dialogTitle")]
		public string DialogTitle { get; set; }

		[JsonProperty("formHeaderText")]
		public string FormHeaderText { get; set; }

		[JsonProperty("clickMapFormText")]
		public string ClickMapFormText { get; set; }

		[JsonProperty("enterWordsFormText")]
		public string EnterWordsFormText { get; set; }

		[JsonProperty("clearButtonText")]
		public string ClearButtonText { get; set; }

		[JsonProperty("searchButtonText")]
		public string SearchButtonText { get; set; }

		[JsonProperty("genericErrorText")]
		public string GenericErrorText { get; set; }

		/// <summary>
		/// Each key is What3Words_ plus the id, for example What3Words_ClearButtonText, looked up
		/// in the What3Words resource set.
		/// </summary>
		public What3WordsDialogLabels()
		{
			SearchButtonText = GetText("SearchButtonText", "Search");
			GenericErrorText = GetText("GenericErrorText", "There was an error contacting what3words.");

			DialogTitle = GetText("DialogTitle", "what3words");
			FormHeaderText = GetText("FormHeaderText", "Do you want to:");
			ClickMapFormText= GetText("ClickMapFormText", "Click on the map to return the 3 word location");
			EnterWordsFormText= GetText("EnterWordsFormText", "Enter a 3 word location to position the map");
			ClearButtonText = GetText("ClearButtonText", "Clear");
		}
	}
}
