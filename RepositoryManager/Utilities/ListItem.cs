namespace RepositoryManager.Utilities
{
    /// <summary>
    /// A list entry: the text shown and the value behind it.
    /// </summary>
    public class ListItem
    {
        public ListItem(string text, object value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; set; }
        public object Value { get; set; }
        public object Tag { get; set; }

        /// <summary>
        /// Two entries are equal when their texts are the same and their values are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            ListItem other = obj as ListItem;
            return other != null && other.Text == Text && object.Equals(other.Value, Value);
        }

        public override int GetHashCode()
        {
            return (Text ?? "").GetHashCode();
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
