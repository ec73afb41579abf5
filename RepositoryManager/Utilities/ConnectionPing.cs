using System;
using System.Threading.Tasks;
using RepositoryManager.Utilities;

namespace Utilities
{
    public delegate void PingCompletedDelegate(bool bResult, string strError);

    /// <summary>
    /// Checks the connection to the source site off the calling thread.
    /// </summary>
    public class ConnectionPing
    {
        public event PingCompletedDelegate PingCompleted;

        /// <summary>
        /// Raises PingCompleted, on a worker thread, with CheckConnection's answer; an exception
        /// counts as no connection, with its message.
        /// </summary>
        public void Start()
        {
            Task.Run(() =>
            {
                string strError = "";
                bool bResult;
                try
                {
                    bResult = Utility.CheckConnection(ref strError);
                }
                catch (Exception ex)
                {
                    bResult = false;
                    strError = ex.Message;
                }
                PingCompleted?.Invoke(bResult, strError);
            });
        }
    }
}
