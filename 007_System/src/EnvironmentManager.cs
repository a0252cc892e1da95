/*
 * Expands environment variables: a string wrapped in percent signs expands whole. Otherwise, when
 * allowed, only the text up to the last percent sign expands.
 */
using System;
namespace System
{
    public class EnvironmentManager
    {
        public static string VariableConverter(string variable, bool literalsanywhere)
        {
            return (variable.StartsWith("%") && variable.EndsWith("%")) ? Environment.ExpandEnvironmentVariables(variable) : (literalsanywhere ? (Environment.ExpandEnvironmentVariables(variable.Substring(0, variable.LastIndexOf("%") + 1)) + variable.Remove(0, variable.LastIndexOf("%") + 1)) : variable);
        }
    }
}
