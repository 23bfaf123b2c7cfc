/*
 * Base for label sets that look up localized text in a resource set, using keys formed from a
 * subclass prefix plus the label id.
 */
using Talbenor.Web.UI.Common.Util;
using Newtonsoft.Json;

namespace Talbenor.WML.What3Words.Labels
{
	public abstract class LabelBase : IControlLabel
	{
		[JsonIgnore]
		public abstract string ResourcePrefix { get; }

		[JsonIgnore]
		public virtual string ResourceBase
		{
			get { return "Talbenor.Web.Resources"; }
		}

		/// <summary>
		/// With prefix What3Words_ and id DialogTitle the key is What3Words_DialogTitle.
		/// </summary>
		public string GetText(string labelId)
		{
			return Utilities.GetResourceString(ResourceBase, ResourcePrefix + labelId);
		}

		public string GetText(string labelId, string defaultValue)
		{
			return Utilities.GetResourceString(ResourceBase, ResourcePrefix + labelId, defaultValue);
		}
	}
}
