using System.Collections.Generic;

namespace Interfaces.Applications.Objects
{
    /// <summary>
    /// A named set of components; it holds the same component objects as its repository.
    /// </summary>
    public interface IBundle
    {
        string ID { get; }
        string Name { get; }
        string Version { get; }
        string OSType { get; }
        List<IComponent> Components { get; }
    }

    public class Bundle : IBundle
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public string OSType { get; set; }
        public List<IComponent> Components { get; } = new List<IComponent>();
    }
}
