using System.Collections.Generic;
using System.Linq;
using Interfaces.Applications.Objects;

namespace RepositoryManager.Utilities.Filters
{
    /// <summary>
    /// The filters in force, one per kind.
    /// </summary>
    public class SearchFilters
    {
        public List<SearchFilterBase> Filters { get; set; } = new List<SearchFilterBase>();

        /// <summary>
        /// Adds a filter, replacing the one of the same kind.
        /// </summary>
        public void AddFilter(SearchFilterBase filter)
        {
            Filters.RemoveAll(f => f.GetType() == filter.GetType());
            Filters.Add(filter);
        }

        /// <summary>
        /// The components that pass every filter.
        /// </summary>
        public List<IComponent> Apply(IEnumerable<IComponent> components)
        {
            foreach (SearchFilterBase filter in Filters)
            {
                components = filter.Apply(components);
            }
            return components.ToList();
        }

        /// <summary>
        /// A bundle passes when no filter restricts, or when one of its components passes them all.
        /// </summary>
        public bool Passes(IBundle bundle)
        {
            return ToString() == "" || Apply(bundle.Components).Count > 0;
        }

        /// <summary>
        /// The kinds' summaries joined; empty when nothing restricts.
        /// </summary>
        public override string ToString()
        {
            return string.Join("; ", Filters.Select(f => f.ToString()).Where(s => s != ""));
        }
    }
}
