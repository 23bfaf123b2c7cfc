/*
 * Builds the what3words toolstrip button and dialog for the web map host and reports the scripts
 * they need. The constructor reads the client configuration through a cache-or-build factory,
 * creates the button and then the dialog, giving both the same ids and controller id, and merges
 * their script maps into WebScriptUrls keyed by resource location. Whether debug or release
 * scripts are registered follows the request's debugging setting.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.UI;

using Talbenor.Util;
using Talbenor.Web.UI.Common.Util;
using Talbenor.Web.UI.Controls.Button;
using Talbenor.Web.UI.Controls.Dialog;
using Talbenor.Web.UI.Controls.Menu;
using Talbenor.Web.UI.Interfaces;
using Talbenor.Web.UI.OpenLayers;
using Talbenor.WML.What3Words.Cache;
using Talbenor.WML.What3Words.Configuration;
using Talbenor.WML.What3Words.Configuration.ClientConfig;
using Talbenor.WML.What3Words.Labels;
using Newtonsoft.Json;
using Resources.Talbenor.WML;

namespace Talbenor.WML.What3Words
{
	public class What3WordsExtenderComponent : IWMLExtenderComponent
	{
		public string DialogId
		{
			get { return "What3WordsDialog"; }
		}

		public string ButtonId
		{
			get { return "What3WordsToolStripButton"; }
		}

		/// <summary>
		/// Cached on first read so the request's setting is checked once per instance; the first
		/// read needs HttpContext.Current.
		/// </summary>
		bool? m_debugEnabled;
		public bool DebugEnabled
		{
			get
			{
				if (!m_debugEnabled.HasValue)
				{
					m_debugEnabled = HttpContext.Current.IsDebuggingEnabled;
				}
				return m_debugEnabled.Value;
			}
		}

		/// <summary>
		/// The component supplies no menu item and no map control; only the button and dialog are
		/// created.
		/// </summary>
		public MenuItem ControlMenuItem
		{
			get { return null; }
		}

		public DialogBase ControlDialog
		{
			get;
			set;
		}

		public Talbenor.Web.UI.Controls.ButtonBase ToolStripButton
		{
			get;
			set;
		}

		public OLControlBase MapControl
		{
			get { return null; }
		}

		public bool IsAdminControl
		{
			get { return false; }
		}

		public bool IsAuthenticated
		{
			get { return false; }
		}

		public string DialogControllerID
		{
			get { return "dController"; }
		}

		public string MapId
		{
			get { return "theMap"; }
		}

		public string FooterId
		{
			get { return "footer"; }
		}

		public string MenuId
		{
			get { return "menu"; }
		}

		/// <summary>
		/// Location to owning type for every script of the button and dialog; null if construction
		/// failed.
		/// </summary>
		public Dictionary<string, Type> WebScriptUrls { get; set; }

		public string FriendlyName
		{
			get { return "what3words"; }
		}

		public string ScriptContentPlaceHolder
		{
			get { return "scriptcontainer"; }
		}

		/// <summary>
		/// Any failure is logged, not thrown, leaving the dialog, button or script map unset.
		/// </summary>
		public What3WordsExtenderComponent()
		{
			CreateControls();
		}

		void CreateControls()
		{
			try
			{
				// The button is set up before the dialog; both take the same config object and
				// each other's id.
				var buttonId = ButtonId;
				var dialogId = DialogId;
				var what3WordsClientConfiguration = GetConfig();

				var toolstripButtonScripts = SetupButton(buttonId, dialogId, what3WordsClientConfiguration);
				var dialogScripts = SetupDialog(dialogId, buttonId, what3WordsClientConfiguration);
				var componentScripts = CreateWebScriptUrls(toolstripButtonScripts, dialogScripts);
				WebScriptUrls = componentScripts;
			}
			catch (Exception e)
			{
				ErrorReporter.WriteError("What3WordsExtenderComponent#CreateControls", e, Utilities.GetErrorLogFolder());
			}
		}

		private What3WordsClientConfiguration GetConfig()
		{
			var cache = GetCache();
			var buildCommand = GetBuildCommand();

			var factory = new CacheOrBuildFactory<What3WordsClientConfiguration>(cache, buildCommand);
			var config = factory.Get("w3w_wml_client_config");

			return config;
		}

		/// <summary>
		/// The cache and the build command are virtual so a subclass can replace either source.
		/// </summary>
		public virtual ICache<What3WordsClientConfiguration> GetCache()
		{
			return new HttpContextCache<What3WordsClientConfiguration>();
		}

		public virtual IBuildCommand<What3WordsClientConfiguration> GetBuildCommand()
		{
			//The Build command should get the config from the db
			var settings = ConfigurationManager.ConnectionStrings["What3WordsConfig"];
			// A missing What3WordsConfig connection string makes settings null and throws here,
			// which CreateControls logs.
			var buildCommand = new SQLiteClientConfigBuildCommand(settings.ConnectionString, settings.ProviderName);

			return buildCommand;
		}

		public Dictionary<string, Type> SetupButton(
			string buttonId,
			string dialogId,
			What3WordsClientConfiguration config)
		{
			var buttonLabels = new What3WordsButtonLabels();
			var toolstripButton = CreateButton(buttonId, dialogId, buttonLabels, config);
			ToolStripButton = toolstripButton;

			// Keys are resource locations, since the extension drops the script names.
			var buttonScripts = toolstripButton.GetExtenderComponentWebScriptUrls();
			return buttonScripts;
		}

		public Dictionary<string, Type> SetupDialog(
			string dialogId,
			string buttonId,
			What3WordsClientConfiguration config)
		{
			var dialogLabels = new What3WordsDialogLabels();
			var dialog = CreateDialog(dialogId, buttonId, dialogLabels, config);
			ControlDialog = dialog;

			var dialogScripts = dialog.GetExtenderComponentWebScriptUrls();
			return dialogScripts;
		}

		/// <summary>
		/// Merges the maps in order through the indexer, so a later entry overwrites an earlier one
		/// with the same location instead of throwing; in release mode button and dialog both
		/// register Talbenor.WML.What3Words.Resources.What3Words.min.js, so the result holds it
		/// once.
		/// </summary>
		Dictionary<string, Type> CreateWebScriptUrls(params Dictionary<string, Type>[] webScriptUrls)
		{
			var scriptUrls = new Dictionary<string, Type>();
			foreach (var set in webScriptUrls)
			{
				set.ToList().ForEach(webScript => scriptUrls[webScript.Key] = webScript.Value);
			}

			return scriptUrls;
		}

		#region Control Creation

		private What3WordsDialog CreateDialog(
			string dialogId, string buttonId,
			What3WordsDialogLabels dialogLabels,
			What3WordsClientConfiguration config)
		{

			var dialog = new What3WordsDialog(dialogId, buttonId, dialogLabels)
			{
				DialogControllerID = this.DialogControllerID,
				FooterId = this.FooterId,
				MapId = this.MapId,

				AutoSuggestServiceEndpoint = config.AutoSuggestServiceEndpoint,
				ForwardGeocodeServiceEndpoint = config.ForwardGeocodeServiceEndpoint,
				ReverseGeocodeServiceEndpoint = config.ReverseGeocodeServiceEndpoint,

				MapPinIconName = config.MapPinIconName,
                ServiceEpsgCode = config.ServiceEpsgCode,
                ForwardGeocodeZoomResolution = config.ForwardGeocodeZoomResolution
            };

			// The dialog starts hidden through its CSS class.
			dialog.CssClass = "hidden";

			// The title uses the same localized text that is sent in the labels.
			dialog.TitleText = dialogLabels.DialogTitle;
			dialog.RadioButtonOnSrc = "img/SearchUIOn.png";
			dialog.RadioButtonOffSrc = "img/SearchUIOff.png";

			// Debug mode registers separate source files; otherwise a single combined file.
			if (DebugEnabled)
			{
				dialog.SetUpWebScriptsDebug();
			}
			else
			{
				dialog.SetUpWebScripts();
			}

			return dialog;
		}

		private What3WordsToolstripButton CreateButton(
			string buttonId, string dialogId,
			What3WordsButtonLabels buttonLabels,
			What3WordsClientConfiguration config)
		{

			// The button shares the controller id given to the dialog.
			var button = new What3WordsToolstripButton(buttonId, dialogId)
			{
				DialogControllerId = this.DialogControllerID
			};

			button.ToolTip = buttonLabels.ButtonTooltip;

			button.LabelText = buttonLabels.ButtonAltText;
			button.CssClass = "imageButton rightImage";

			button.IconCssClass = "toolbarButton w3w_toolstrip_button";
			button.ScriptContentPlaceHolder = this.ScriptContentPlaceHolder;

			button.ShowText = true;
			button.IconPosition = IconPositionEnum.Left;

			// The button follows the same debug switch as the dialog, so both register the same
			// kind of scripts.
			if (DebugEnabled)
			{
				button.SetUpWebScriptsDebug();
			}
			else
			{
				button.SetUpWebScripts();
			}

			return button;
		}

		#endregion
	}
}
