using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Interfaces.Applications.Objects;

namespace RepositoryManager.Utilities.Filters
{
    /// <summary>
    /// One kind of search restriction. ToString() is a readable summary of what it restricts, and
    /// empty when it restricts nothing.
    /// </summary>
    [XmlInclude(typeof(SearchText))]
    [XmlInclude(typeof(ReleaseType))]
    [XmlInclude(typeof(Criticality))]
    [XmlInclude(typeof(FormFactor))]
    [XmlInclude(typeof(LineOfBusiness))]
    [XmlInclude(typeof(ComponentVersion))]
    [XmlInclude(typeof(OperatingSystems))]
    [XmlInclude(typeof(SupportedPlatforms))]
    [XmlInclude(typeof(SupportedDevices))]
    [XmlInclude(typeof(ReleaseDate))]
    [XmlInclude(typeof(PCIDeviceInfo))]
    public abstract class SearchFilterBase
    {
        /// <summary>
        /// Whether one component passes this filter on its own.
        /// </summary>
        public abstract bool Passes(IComponent component);

        /// <summary>
        /// The components of a set that pass. Kinds that compare components with each other
        /// override it.
        /// </summary>
        public virtual IEnumerable<IComponent> Apply(IEnumerable<IComponent> components)
        {
            return components.Where(Passes);
        }

        /// <summary>
        /// Keeps, for each component name, the components that no other of that name beats.
        /// </summary>
        protected static IEnumerable<IComponent> KeepNewest(IEnumerable<IComponent> components, Comparison<IComponent> compare)
        {
            List<IComponent> list = components.ToList();
            return list.Where(c => !list.Any(other => other.Name == c.Name && compare(other, c) > 0));
        }
    }

    /// <summary>
    /// A kind made of check boxes: nothing checked means no restriction, otherwise one of the
    /// component's values must be one of those checked, ignoring case.
    /// </summary>
    public abstract class CheckedValuesFilter : SearchFilterBase
    {
        protected abstract string Caption { get; }

        protected abstract IEnumerable<string> CheckedValues();

        protected abstract IEnumerable<string> ValuesOf(IComponent component);

        public override bool Passes(IComponent component)
        {
            List<string> values = CheckedValues().ToList();
            return values.Count == 0 || ValuesOf(component).Any(v => values.Contains(v ?? "", StringComparer.OrdinalIgnoreCase));
        }

        public override string ToString()
        {
            List<string> values = CheckedValues().ToList();
            return values.Count == 0 ? "" : Caption + ": " + string.Join(", ", values);
        }

        /// <summary>
        /// The values given, with null standing for a box not checked.
        /// </summary>
        protected static IEnumerable<string> Checked(params string[] values)
        {
            return values.Where(v => v != null);
        }
    }
}
