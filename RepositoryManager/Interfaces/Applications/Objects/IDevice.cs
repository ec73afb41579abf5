namespace Interfaces.Applications.Objects
{
    /// <summary>
    /// A device that a component supports.
    /// </summary>
    public interface IDevice
    {
        string Name { get; }
        string ID { get; }
        string PCIInfo { get; }
    }

    public class Device : IDevice
    {
        public string Name { get; set; }
        public string ID { get; set; }
        public string PCIInfo { get; set; }
    }
}
