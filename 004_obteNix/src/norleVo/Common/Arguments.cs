using System;
using System.Collections.Generic;

namespace norleVo.Common
{
    /// <summary>
    /// Command-line switches ("-name" or "--name", case-insensitive). A switch followed by a
    /// plain argument takes it as its value ("-vs 1.0"); a bare switch has the value "true".
    /// </summary>
    public class Arguments
    {
        readonly Dictionary<string, string> parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Arguments(string[] args)
        {
            string name = null;

            foreach (string arg in args)
            {
                if (IsSwitch(arg))
                {
                    if (name != null)
                        parameters[name] = "true";

                    name = arg.TrimStart('-');
                }
                else if (name != null)
                {
                    parameters[name] = arg;
                    name = null;
                }
            }

            if (name != null)
                parameters[name] = "true";
        }

        static bool IsSwitch(string arg)
        {
            return arg.Length > 1 && arg[0] == '-' && !(arg.Length == 2 && arg[1] == '-');
        }

        /// <summary>The switch's value, or null when it was not given.</summary>
        public string this[string param]
        {
            get
            {
                string value;
                return parameters.TryGetValue(param, out value) ? value : null;
            }
        }
    }
}
