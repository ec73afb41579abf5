using RepositoryManager.Utilities.Filters;

namespace RepositoryManager.Utilities
{
    /// <summary>
    /// The filters in force and the saved filter they came from.
    /// </summary>
    public static class CurrentFilters
    {
        private static SearchFilters m_filters = new SearchFilters();

        public static event ButtonClickDelegate OnToggleFilters;

        /// <summary>
        /// Never null: setting null puts an empty set in place.
        /// </summary>
        public static SearchFilters Filters
        {
            get { return m_filters; }
            set { m_filters = value ?? new SearchFilters(); }
        }

        public static SerializedFilter SelectedFilter { get; set; }

        /// <summary>
        /// Tells the navigation controls to show the current filters again.
        /// </summary>
        public static void ToggleFilters()
        {
            OnToggleFilters?.Invoke();
        }
    }
}
