namespace Interfaces.Applications.Objects
{
    /// <summary>
    /// An operating system that a component runs on.
    /// </summary>
    public interface IOperatingSystem
    {
        string Description { get; }
        string OSCode { get; }
        /// <summary>
        /// "Windows" or "Linux".
        /// </summary>
        string Kind { get; }
    }

    public class OperatingSystem : IOperatingSystem
    {
        public string Description { get; set; }
        public string OSCode { get; set; }
        public string Kind { get; set; }
    }
}
