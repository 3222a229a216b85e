/*
 * Looks up a property entry by name in a property array, with ordinal comparison that can ignore
 * case.
 */
using fr_ixvitor_evremex_model;
using System;

namespace ralnovik
{
    public class PropertyUtil
    {
        public static property findPropertyByName(String name, property[] properties, bool ignoreCase = false)
        {
            if (properties != null)
            {
                foreach (property p in properties)
                {
                    // First match wins, so duplicates after it are never returned; a null array or
                    // no match gives null.
                    if (String.Equals(p.name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
                    {
                        return p;
                    }
                }
            }
            return null;
        }
    }
}
