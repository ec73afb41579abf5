/*
 * Narrows components by release date in one of three modes. Apply chooses: MostRecent passes the
 * set to KeepNewest and ignores the other modes, otherwise each component goes through Passes,
 * where ExactDate takes precedence over PriorTo. Passes compares by day only.
 */
using System;
using System.Collections.Generic;
using Interfaces.Applications.Objects;

namespace RepositoryManager.Utilities.Filters
{
    /// <summary>
    /// ExactDate keeps the components released on ComponentReleaseDate; PriorTo those released
    /// before it, where today means no restriction; MostRecent the newest release of each
    /// component name.
    /// </summary>
    public class ReleaseDate : SearchFilterBase
    {
        public bool ExactDate { get; set; }
        public bool PriorTo { get; set; } = true;
        public bool MostRecent { get; set; }
        /// <summary>
        /// Defaults to today, which with the default PriorTo leaves the filter restricting nothing.
        /// </summary>
        public DateTime ComponentReleaseDate { get; set; } = DateTime.Now.Date;

        public override bool Passes(IComponent component)
        {
            if (ExactDate)
            {
                return component.ReleaseDate.Date == ComponentReleaseDate.Date;
            }
            // Strictly before: a component released on the chosen day itself is dropped.
            return !IsPriorToSet() || component.ReleaseDate.Date < ComponentReleaseDate.Date;
        }

        public override IEnumerable<IComponent> Apply(IEnumerable<IComponent> components)
        {
            // Here the full date and time count, so two releases of one name on the same day are
            // ordered by time.
            return MostRecent ? KeepNewest(components, (a, b) => a.ReleaseDate.CompareTo(b.ReleaseDate)) : base.Apply(components);
        }

        private bool IsPriorToSet()
        {
            // Today is read at every call, so whenever the chosen date equals the current day,
            // PriorTo neither restricts nor shows a summary.
            return PriorTo && ComponentReleaseDate.Date != DateTime.Now.Date;
        }

        public override string ToString()
        {
            if (MostRecent)
            {
                return "Release Date: most recent";
            }
            if (ExactDate)
            {
                return "Released on: " + ComponentReleaseDate.ToShortDateString();
            }
            return IsPriorToSet() ? "Released before: " + ComponentReleaseDate.ToShortDateString() : "";
        }
    }
}
