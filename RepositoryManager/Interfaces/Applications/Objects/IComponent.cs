using System;
using System.Collections.Generic;

namespace Interfaces.Applications.Objects
{
    /// <summary>
    /// One update package. Its FileName is its identity within a repository.
    /// </summary>
    public interface IComponent
    {
        string FileName { get; }
        string Name { get; }
        string Version { get; }
        string ReleaseType { get; }
        string Criticality { get; }
        DateTime ReleaseDate { get; }
        /// <summary>
        /// Where the component's file lies: read relative to its repository file, it holds the full
        /// address once loaded, so the file stays reachable wherever the component is copied.
        /// </summary>
        string Path { get; }
        List<IOperatingSystem> OperatingSystems { get; }
        List<IPlatform> Platforms { get; }
        List<IDevice> Devices { get; }
    }

    public class Component : IComponent
    {
        public string FileName { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public string ReleaseType { get; set; }
        public string Criticality { get; set; }
        public DateTime ReleaseDate { get; set; }
        public string Path { get; set; }
        public List<IOperatingSystem> OperatingSystems { get; } = new List<IOperatingSystem>();
        public List<IPlatform> Platforms { get; } = new List<IPlatform>();
        public List<IDevice> Devices { get; } = new List<IDevice>();
    }
}
