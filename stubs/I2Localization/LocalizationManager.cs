// Stand-in for I2 Localization's LocalizationManager (the plug-in isn't available here). The
// game's terms ship with its code as Resources/Terms.txt, one "key=text" line a term, copied
// beside the game's assembly.
using System;
using System.Collections.Generic;
using System.IO;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, string> terms;

        /// <summary>The term's text, or the term itself when it has none.</summary>
        public static string GetTranslation(string Term)
        {
            if (terms == null)
            {
                terms = new Dictionary<string, string>();
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Terms.txt");
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0) terms[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
            }
            return Term != null && terms.TryGetValue(Term, out string text) ? text : Term;
        }
    }
}
