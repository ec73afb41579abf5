using System.Collections.Generic;
using System.Linq;
using System.Net;
using Interfaces.Applications.Objects;

namespace Interfaces.Applications
{
    public enum eStatus
    {
        Ok,
        Error
    }

    public interface IStatus
    {
        eStatus Status { get; }
    }

    public class OperationStatus : IStatus
    {
        public eStatus Status { get; set; }
    }

    /// <summary>
    /// Answers questions about bundles and sets the proxy that requests to the source site use.
    /// </summary>
    public interface IController
    {
        IStatus GetOSesForBundles(List<IBundle> bundles, out List<IOperatingSystem> operatingSystems);
        IStatus GetSystemsForBundles(List<IBundle> bundles, out List<IPlatform> platforms);
        void SetProxy(IWebProxy proxy);
    }

    public class Controller : IController
    {
        /// <summary>
        /// The distinct OSes, by OS code, of the bundles' components.
        /// </summary>
        public IStatus GetOSesForBundles(List<IBundle> bundles, out List<IOperatingSystem> operatingSystems)
        {
            operatingSystems = bundles.SelectMany(b => b.Components).SelectMany(c => c.OperatingSystems)
                .GroupBy(os => os.OSCode).Select(g => g.First()).ToList();
            return new OperationStatus { Status = eStatus.Ok };
        }

        /// <summary>
        /// The distinct platforms, by brand and model, of the bundles' components.
        /// </summary>
        public IStatus GetSystemsForBundles(List<IBundle> bundles, out List<IPlatform> platforms)
        {
            platforms = bundles.SelectMany(b => b.Components).SelectMany(c => c.Platforms)
                .GroupBy(p => p.BrandName + " " + p.ModelName).Select(g => g.First()).ToList();
            return new OperationStatus { Status = eStatus.Ok };
        }

        /// <summary>
        /// Null goes back to the system's proxy.
        /// </summary>
        public void SetProxy(IWebProxy proxy)
        {
            RepositoryManager.Utilities.Utility.SetProxy(proxy);
        }
    }
}
