/*
 * Narrows components by version, either to those whose version text contains a given string or,
 * with Recent, to the highest version of each component name. Apply picks the mode: Recent hands
 * the whole set to the shared KeepNewest with CompareVersions as the ordering, otherwise the base
 * class runs Passes on each component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Interfaces.Applications.Objects;

namespace RepositoryManager.Utilities.Filters
{
    /// <summary>
    /// All versions; Recent keeps only the highest version of each component name; Contains keeps
    /// the versions that contain ContainsString.
    /// </summary>
    public class ComponentVersion : SearchFilterBase
    {
        public bool All { get; set; } = true;
        public bool Recent { get; set; }
        public bool Contains { get; set; }
        public string ContainsString { get; set; } = "";

        public override bool Passes(IComponent component)
        {
            // Matching here is case-sensitive on the trimmed text, and a null version is matched
            // as empty, so it fails whenever the filter restricts.
            return !IsContainsSet() || (component.Version ?? "").Contains(ContainsString.Trim());
        }

        public override IEnumerable<IComponent> Apply(IEnumerable<IComponent> components)
        {
            // With Recent, the Contains text is not applied at all, and several components of one
            // name that tie for the highest version are all kept.
            return Recent ? KeepNewest(components, (a, b) => CompareVersions(a.Version, b.Version)) : base.Apply(components);
        }

        private bool IsContainsSet()
        {
            return Contains && !string.IsNullOrWhiteSpace(ContainsString);
        }

        /// <summary>
        /// Compares dotted versions part by part, numerically where both parts are numbers, so
        /// "1.10" is higher than "1.9".
        /// </summary>
        private static int CompareVersions(string first, string second)
        {
            string[] a = (first ?? "").Split('.');
            string[] b = (second ?? "").Split('.');
            for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
            {
                // A missing part counts as "0", so "1.2" and "1.2.0" compare equal.
                string x = i < a.Length ? a[i] : "0";
                string y = i < b.Length ? b[i] : "0";
                long nx, ny;
                // Parts that are not both numbers compare as text, so "2a" against "10" puts '2'
                // after '1' and "1.2a" ranks above "1.10".
                int result = long.TryParse(x, out nx) && long.TryParse(y, out ny) ? nx.CompareTo(ny) : string.Compare(x, y, StringComparison.OrdinalIgnoreCase);
                if (result != 0)
                {
                    return result;
                }
            }
            return 0;
        }

        public override string ToString()
        {
            // Recent takes precedence over Contains, matching the order Apply uses.
            if (Recent)
            {
                return "Version: most recent";
            }
            return IsContainsSet() ? "Version contains: " + ContainsString.Trim() : "";
        }
    }
}
