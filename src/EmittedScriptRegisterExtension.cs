/*
 * Helpers for any script register: each script is added under a name with its resource location
 * and owning type, the map is created on first use, and it is later flattened into a
 * location-to-type map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Talbenor.WML.What3Words
{
	public static class EmittedScriptRegisterExtension
	{
		public static void AddWebScript(this IEmittedScriptRegister scriptRegister, string name, string location, Type type)
		{
			if (scriptRegister.WebScriptUrls == null)
			{
				scriptRegister.WebScriptUrls = new Dictionary<string, Tuple<string, Type>>();
			}

			var tuple = new Tuple<string, Type>(location, type);
			scriptRegister.WebScriptUrls.Add(name, tuple);
		}

		public static Dictionary<string, Type> GetExtenderComponentWebScriptUrls(this IEmittedScriptRegister scriptRegister)
		{
			// Keys by location, so two names sharing one location throw here.
			return scriptRegister.WebScriptUrls
				.Select(kvp => kvp.Value)
				.ToDictionary(tuple => tuple.Item1, tuple => tuple.Item2);
		}
	}
}
