namespace QuabeDor
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// Draws an up or down arrow at the right edge of a sorted column header.
    /// </summary>
    public class SortAdorner : Adorner
    {
        private static readonly Geometry m_ascendingGeometry = Geometry.Parse("M 0,5 L 10,5 L 5,0 Z");
        private static readonly Geometry m_descendingGeometry = Geometry.Parse("M 0,0 L 10,0 L 5,5 Z");

        public SortAdorner(UIElement element, ListSortDirection direction)
            : base(element)
        {
            Direction = direction;
        }

        public ListSortDirection Direction { get; private set; }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Headers narrower than the arrow and its margin get no arrow.
            if (AdornedElement.RenderSize.Width < 20)
            {
                return;
            }
            TranslateTransform transform = new TranslateTransform(AdornedElement.RenderSize.Width - 15, (AdornedElement.RenderSize.Height - 5) / 2);
            drawingContext.PushTransform(transform);
            drawingContext.DrawGeometry(Brushes.Black, null, Direction == ListSortDirection.Ascending ? m_ascendingGeometry : m_descendingGeometry);
            drawingContext.Pop();
        }
    }
}
