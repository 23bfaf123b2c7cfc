/*
 * Contract for a register of web script URLs, each key mapped to a string and a Type, and for
 * emitting them.
 */
using System;
using System.Collections.Generic;

namespace Talbenor.WML.What3Words
{
    public interface IEmittedScriptRegister
    {
        Dictionary<string, Tuple<string, Type>> WebScriptUrls { get; set; }

        void EmitWebScripts();

        void SetUpWebScriptsDebug();

        void SetUpWebScripts();
    }
}
