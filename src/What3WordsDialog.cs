/*
 * Server-side dialog control that hands its settings to client-side script: GetConfig joins the
 * base dialog config with the button id, serialized labels, radio images, service endpoints, EPSG
 * code, zoom resolution and map pin icon. Scripts are first registered by one of the two SetUp
 * methods, then written out in OnPreRender when the dialog is visible. The map of registered
 * scripts is shared with the extension methods, which fill it and later flatten it for the
 * extender component.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;

using Talbenor.Configuration;
using Talbenor.Web.UI.Controls.Dialog;
using Talbenor.WML.What3Words.Labels;
using Newtonsoft.Json;

namespace Talbenor.WML.What3Words
{
	public class What3WordsDialog : DialogBase, IEmittedScriptRegister
	{
		#region Scripts
		/// <summary>
		/// Maps name to resource location and owning type; stays null until a SetUp method runs.
		/// </summary>
		public Dictionary<string, Tuple<string, Type>> WebScriptUrls { get; set; }
		#endregion

		public string AutoSuggestServiceEndpoint { get; set; }
		public string ForwardGeocodeServiceEndpoint { get; set; }
		public string ReverseGeocodeServiceEndpoint { get; set; }

		public What3WordsDialogLabels Labels { get; set; }
		public string MapPinIconName { get; set; }
		public string ButtonId { get; set; }
		public string RadioButtonOnSrc { get; set; }
		public string RadioButtonOffSrc { get; set; }
        public decimal ForwardGeocodeZoomResolution { get; set; }
        public string ServiceEpsgCode { get; set; }


        public What3WordsDialog(string dialogClass, string dialogId, string buttonId, What3WordsDialogLabels labels)
			: base(dialogClass)
		{
			ID = dialogId;
			Labels = labels;
			ButtonId = buttonId;
		}

		/// <summary>
		/// Same as the other constructor but with a fixed dialog class.
		/// </summary>
		public What3WordsDialog(string dialogId, string buttonId, What3WordsDialogLabels labels)
			: base("Talbenor.What3Words.Dialog")
		{
			ID = dialogId;
			Labels = labels;
			ButtonId = buttonId;
		}

		public override string GetConfig()
		{
			// Builds comma-separated key:value pairs appended after the base config rather than a
			// standalone JSON object; the zoom is written with the invariant culture so a value
			// like 1.5 never becomes 1,5.
			return string.Format("{0}, ", base.GetConfig())
				+ string.Format("sourceElementId:{0}, ", GetJsonString(ButtonId))
				+ string.Format("labels:{0}, ", GetLabels())
				+ string.Format("radioOptionOnSrc:{0}, ", GetJsonString(RadioButtonOnSrc))
				+ string.Format("radioOptionOffSrc:{0}, ", GetJsonString(RadioButtonOffSrc))
				+ string.Format("serviceEndpoints:{0}, ", GetServiceEndpoints())
				+ string.Format("serviceEpsgCode: {0}, ", GetJsonString(ServiceEpsgCode))
				+ string.Format("forwardGeocodeZoomResolution: {0}, ", ForwardGeocodeZoomResolution.ToString(CultureInfo.InvariantCulture))
				+ string.Format("icon: {0}", GetIcon());
		}

		/// <summary>
		/// Doubled braces are literal, giving {autoSuggestEndpoint: ..., forwardGeocodeEndpoint:
		/// ..., reverseGeocodeEndpoint: ...}.
		/// </summary>
		string GetServiceEndpoints()
		{
			return string.Format(
				"{{autoSuggestEndpoint: {0}, forwardGeocodeEndpoint: {1}, reverseGeocodeEndpoint: {2}}}",
				GetJsonString(AutoSuggestServiceEndpoint),
				GetJsonString(ForwardGeocodeServiceEndpoint),
				GetJsonString(ReverseGeocodeServiceEndpoint));
		}

		string GetLabels()
		{
			return JsonConvert.SerializeObject(Labels);
		}
		string GetIcon()
		{
			var icons = ConfigurationManager.GetIcons();
			// First throws when no configured icon has this image name, including when
			// MapPinIconName was never set.
			var icon = icons.First(i => i.ImageName.Equals(MapPinIconName));
			return icon.GetIconJSON();
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			// Scripts are emitted only for a visible dialog.
			if (Visible)
			{
				EmitWebScripts();
			}
		}

		#region Scripts
		public override bool IsLicenced()
		{
			return IsLicenced("GeognoSIS|Webmap|Add|W3W", "9.0");
		}

		public void EmitWebScripts()
		{
			// Throws if no SetUp method has filled WebScriptUrls.
			foreach (var kvp in WebScriptUrls)
			{
				var key = kvp.Key;
				var location = kvp.Value.Item1;
				var type = kvp.Value.Item2;

				EmitJavascriptFrom(key, location, type);
			}
		}

		/// <summary>
		/// Debug registers seven separate sources and release registers one combined file; calling
		/// a SetUp method twice throws on the duplicate name.
		/// </summary>
		public void SetUpWebScriptsDebug()
		{
			IEmittedScriptRegister scriptRegister = this;
			scriptRegister.AddWebScript(
				"What3Words.Client.js",
				"Talbenor.WML.What3Words.Resources.What3Words.Client.js",
				typeof(What3WordsDialog));
			scriptRegister.AddWebScript(
				"What3Words.Option.js",
				"Talbenor.WML.What3Words.Resources.What3Words.Option.js",
				typeof(What3WordsDialog));
			scriptRegister.AddWebScript(
				"What3Words.RadioOptions.js",
				"Talbenor.WML.What3Words.Resources.What3Words.RadioOptions.js",
				typeof(What3WordsDialog));
			scriptRegister.AddWebScript(
				"What3Words.SubmissionForm.js",
				"Talbenor.WML.What3Words.Resources.What3Words.SubmissionForm.js",
				typeof(What3WordsDialog));
			scriptRegister.AddWebScript(
				"What3Words.DomUI.js",
				"Talbenor.WML.What3Words.Resources.What3Words.DomUI.js",
				typeof(What3WordsDialog));
			scriptRegister.AddWebScript(
				"What3Words.Model.js",
				"Talbenor.WML.What3Words.Resources.What3Words.Model.js",
				typeof(What3WordsDialog));
			scriptRegister.AddWebScript(
				"What3Words.Dialog.js",
				"Talbenor.WML.What3Words.Resources.What3Words.Dialog.js",
				typeof(What3WordsDialog));
		}

		public void SetUpWebScripts()
		{
			IEmittedScriptRegister scriptRegister = this;
			scriptRegister.AddWebScript(
				"What3Words.min.js",
				"Talbenor.WML.What3Words.Resources.What3Words.min.js",
				typeof(What3WordsDialog));
		}
		#endregion

	}
}
