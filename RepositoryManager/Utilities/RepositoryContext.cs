using System.Collections.Generic;
using System.Linq;
using Interfaces.Applications.Objects;

namespace RepositoryManager.Utilities
{
    /// <summary>
    /// What the views show and which of it is selected: bundles by ID, components by file name.
    /// </summary>
    public static class RepositoryContext
    {
        private static List<IBundle> m_bundles = new List<IBundle>();
        private static List<IComponent> m_components = new List<IComponent>();
        private static readonly List<string> m_selectedBundleIds = new List<string>();
        private static readonly List<string> m_selectedComponentIds = new List<string>();

        /// <summary>
        /// The shown bundles; setting them drops the selected IDs that they lack.
        /// </summary>
        public static List<IBundle> Bundles
        {
            get { return m_bundles; }
            set
            {
                m_bundles = value;
                m_selectedBundleIds.RemoveAll(id => !value.Any(b => b.ID == id));
            }
        }

        /// <summary>
        /// The shown components; setting them drops the selected file names that they lack.
        /// </summary>
        public static List<IComponent> Components
        {
            get { return m_components; }
            set
            {
                m_components = value;
                m_selectedComponentIds.RemoveAll(id => !value.Any(c => c.FileName == id));
            }
        }

        public static List<string> SelectedBundleIds
        {
            get { return m_selectedBundleIds; }
        }

        public static List<string> SelectedComponentIds
        {
            get { return m_selectedComponentIds; }
        }

        public static bool AllBundlesSelected { get; set; }

        public static bool AllComponentsSelected { get; set; }

        /// <summary>
        /// The shown bundles whose IDs are selected.
        /// </summary>
        public static List<IBundle> SelectedBundles
        {
            get { return m_bundles.Where(b => m_selectedBundleIds.Contains(b.ID)).ToList(); }
        }

        /// <summary>
        /// The shown components whose file names are selected.
        /// </summary>
        public static List<IComponent> SelectedComponents
        {
            get { return m_components.Where(c => m_selectedComponentIds.Contains(c.FileName)).ToList(); }
        }

        public static void AddSelectedBundleId(string bundleId)
        {
            if (!m_selectedBundleIds.Contains(bundleId))
            {
                m_selectedBundleIds.Add(bundleId);
            }
        }

        public static void AddSelectedComponentId(string fileName)
        {
            if (!m_selectedComponentIds.Contains(fileName))
            {
                m_selectedComponentIds.Add(fileName);
            }
        }

        public static void SelectAllBundles()
        {
            m_bundles.ForEach(b => AddSelectedBundleId(b.ID));
        }

        public static void SelectAllComponents()
        {
            m_components.ForEach(c => AddSelectedComponentId(c.FileName));
        }

        /// <summary>
        /// Drops every selection, as when another repository is chosen.
        /// </summary>
        public static void ClearSelections()
        {
            m_selectedBundleIds.Clear();
            m_selectedComponentIds.Clear();
            AllBundlesSelected = false;
            AllComponentsSelected = false;
        }
    }
}
