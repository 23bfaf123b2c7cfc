/*
 * Gives every What3Words label key the What3Words_ prefix and reads it from the What3Words
 * resource set instead of the shared one.
 */
using System.Web;

using Newtonsoft.Json;

namespace Talbenor.WML.What3Words.Labels
{
	public abstract class What3WordsLabelBase : LabelBase
	{
		[JsonIgnore]
		public override string ResourcePrefix
		{
			get { return "What3Words_"; }
		}

		[JsonIgnore]
		public override string ResourceBase
		{
			get { return "Talbenor.WML.What3Words"; }
		}
	}
}
