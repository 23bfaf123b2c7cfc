<%@ Page Language="C#" %>
<%@ Import Namespace="Talbenor.WML.What3Words" %>
<script runat="server">
	// Does the WML host's part for an extender: creates it, places its controls and registers its scripts.
	What3WordsExtenderComponent component;

	protected void Page_Init(object sender, EventArgs e)
	{
		component = new What3WordsExtenderComponent();
		form1.Controls.Add(component.ToolStripButton);
		form1.Controls.Add(component.ControlDialog);
		foreach (var script in component.WebScriptUrls)
		{
			ClientScript.RegisterClientScriptResource(script.Value, script.Key);
		}
	}
</script>
<!DOCTYPE html>
<html>
<head><title>what3words extender</title></head>
<body>
	<form id="form1" runat="server">
		<p>what3words toolstrip button licensed: <%= component.ToolStripButton.IsLicenced() %></p>
		<p>what3words dialog licensed: <%= component.ControlDialog.IsLicenced() %></p>
	</form>
</body>
</html>
