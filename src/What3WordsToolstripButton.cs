/*
 * Toolstrip button that registers its client script under the same scheme as the dialog and checks
 * the same licence feature as it.
 */
using System;
using System.Collections.Generic;
using System.Web;

using Talbenor.Web.UI.Controls.Button;

namespace Talbenor.WML.What3Words
{
	public class What3WordsToolstripButton : DialogButton, IEmittedScriptRegister
	{
		#region Scripts
		public Dictionary<string, Tuple<string, Type>> WebScriptUrls { get; set; }

		/// <summary>
		/// Writes nothing; its registered scripts reach the extender component only through
		/// GetExtenderComponentWebScriptUrls.
		/// </summary>
		public void EmitWebScripts()
		{
		}

		public void SetUpWebScriptsDebug()
		{
			IEmittedScriptRegister scriptRegister = this;
			scriptRegister.AddWebScript(
				"What3Words.Button.js",
				"Talbenor.WML.What3Words.Resources.What3Words.Button.js",
				typeof(What3WordsToolstripButton));
		}

		/// <summary>
		/// Registers the same min.js location as the dialog, which the component's merge keeps
		/// once.
		/// </summary>
		public void SetUpWebScripts()
		{
			IEmittedScriptRegister scriptRegister = this;
			scriptRegister.AddWebScript(
				"What3Words.min.js",
				"Talbenor.WML.What3Words.Resources.What3Words.min.js",
				typeof(What3WordsToolstripButton));
		}

		public override bool IsLicenced()
		{
			return IsLicenced("GeognoSIS|Webmap|Add|W3W", "9.0");
		}
		#endregion

		public What3WordsToolstripButton(string thisButtonId, string dialogId)
		{
			ID = thisButtonId;
			DialogId = dialogId;
		}
	}
}
