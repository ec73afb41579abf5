namespace Interfaces.Applications.Objects
{
    /// <summary>
    /// A system model that a component supports.
    /// </summary>
    public interface IPlatform
    {
        string BrandName { get; }
        string ModelName { get; }
        /// <summary>
        /// Rack, Blade or Tower.
        /// </summary>
        string FormFactor { get; }
    }

    public class Platform : IPlatform
    {
        public string BrandName { get; set; }
        public string ModelName { get; set; }
        public string FormFactor { get; set; }
    }
}
