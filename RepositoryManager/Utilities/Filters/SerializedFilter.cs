namespace RepositoryManager.Utilities.Filters
{
    /// <summary>
    /// A named set of filters kept in a file of the filters folder.
    /// </summary>
    public class SerializedFilter
    {
        public string FilterName { get; set; } = "none";
        public string FileName { get; set; } = "";
        public SearchFilters Filters { get; set; } = new SearchFilters();

        public override bool Equals(object obj)
        {
            SerializedFilter other = obj as SerializedFilter;
            return other != null && other.FilterName == FilterName && other.FileName == FileName;
        }

        public override int GetHashCode()
        {
            return (FilterName ?? "").GetHashCode() ^ (FileName ?? "").GetHashCode();
        }
    }
}
