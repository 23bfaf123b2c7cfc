// Stand-in for the WML host (Talbenor's web map application), which loads this plug-in and is not rebuilt here:
// the base controls and the extender interface that the plug-in's controls build on, with only the members they call.
// The licence server is not rebuilt either: IsLicenced(product, version) always answers no.
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Talbenor.Web.UI.Controls
{
	/// <summary>A WML control that renders only when its product is licensed.</summary>
	public abstract class LicencedControl : WebControl
	{
		public virtual bool IsLicenced()
		{
			return false;
		}

		public bool IsLicenced(string product, string version)
		{
			return false;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (IsLicenced())
			{
				base.Render(writer);
			}
		}
	}

	public abstract class ButtonBase : LicencedControl
	{
		public string LabelText { get; set; }
		public string IconCssClass { get; set; }
		public string ScriptContentPlaceHolder { get; set; }
		public bool ShowText { get; set; }
		public Button.IconPositionEnum IconPosition { get; set; }
	}
}

namespace Talbenor.Web.UI.Controls.Button
{
	public enum IconPositionEnum
	{
		Left
	}

	public class DialogButton : ButtonBase
	{
		public string DialogId { get; set; }
		public string DialogControllerId { get; set; }
	}
}

namespace Talbenor.Web.UI.Controls.Dialog
{
	public abstract class DialogBase : LicencedControl
	{
		protected DialogBase(string dialogClass)
		{
			DialogClass = dialogClass;
		}

		public string DialogClass { get; private set; }
		public string TitleText { get; set; }
		public string DialogControllerID { get; set; }
		public string FooterId { get; set; }
		public string MapId { get; set; }

		public virtual string GetConfig()
		{
			return string.Format("id: {0}, dialogClass: {1}, title: {2}, controller: {3}, map: {4}, footer: {5}",
				GetJsonString(ClientID), GetJsonString(DialogClass), GetJsonString(TitleText),
				GetJsonString(DialogControllerID), GetJsonString(MapId), GetJsonString(FooterId));
		}

		public string GetJsonString(string value)
		{
			return value == null ? "null" : HttpUtility.JavaScriptStringEncode(value, true);
		}

		public void EmitJavascriptFrom(string key, string resourceName, Type type)
		{
			Page.ClientScript.RegisterClientScriptInclude(type, key, Page.ClientScript.GetWebResourceUrl(type, resourceName));
		}
	}
}

namespace Talbenor.Web.UI.Controls.Menu
{
	public class MenuItem
	{
	}
}

namespace Talbenor.Web.UI.OpenLayers
{
	public class OLControlBase
	{
	}
}

namespace Talbenor.Web.UI.Interfaces
{
	public interface IWMLExtenderComponent
	{
		Controls.ButtonBase ToolStripButton { get; }
		Controls.Dialog.DialogBase ControlDialog { get; }
		Dictionary<string, Type> WebScriptUrls { get; }
	}
}
