/*
 * Hands catalog launch requests to worker threads. SendEPCParams puts the request into the shared
 * queue, finds the thread pooled under the request's oem value, and pulses the monitor of that
 * Thread object; workers must wait on that same object to be woken. The queue and the pool come
 * from the constructor or the setters.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace SoltaLio.MonitorLaunchEPC
{
    /// <summary>
    ///  This class will receive all EPC Request from EPC Application and send it to
    ///  respective threads which are running under MonitorEPC.
    ///  Inturn EPC Requests are enqueued to the queue mapped with thread name in the thread pool.
    /// </summary>
    public class LaunchEPCController : LaunchEPCInterface
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public Queue<string> queue;
        private Dictionary<string, Thread> threadPool;

        public Dictionary<string, Thread> Tpool
        {
            get => threadPool;
            set => threadPool = value;
        }

        public LaunchEPCController()
        {
        }

        public LaunchEPCController(Queue<string> sharedQueue, Dictionary<string, Thread> threadPool)
        {
            queue = sharedQueue;
            this.threadPool = threadPool;
        }


        /// <summary>
        /// Always true; no worker thread is checked.
        /// </summary>
        public bool IsAlive()
        {
            return true;
        }
        public void SendEPCParams(string epcParams)
        {
            // Clearing first keeps only the newest request, so a request not yet taken by a worker
            // is lost. The queue is locked, as its worker reads it on another thread.
            lock (getQueue())
            {
            getQueue().Clear();
            getQueue().Enqueue(epcParams);
            }

            // The lookup uses the lowercased text, so pool keys must be lowercase, while the
            // queued string keeps its case. A missing key makes the indexer below throw
            // KeyNotFoundException.
            String sThreadName = GetValue(epcParams.ToLower(), "oem");
            log.Debug("interrupting thread " + sThreadName);

            Thread thread = Tpool[sThreadName];
            String sThreadInvoked = thread.Name;
            log.Debug("Fetch thread from thread pool " + sThreadInvoked);

            lock (thread)
            {
                Monitor.PulseAll(thread);
            }

        }
        public void setQueue(Queue<string> sharedQueue)
        {
            queue = sharedQueue;
        }

        public Queue<string> getQueue()
        {
            return queue;
        }

        /// <summary>
        /// Splits the launchparameter by & ans split with = to get the value.
        ///</summary>
        /// <param name="launchParameter">  </param>
        /// <param name="key"> </param>
        /// <returns> value from epc params </returns>
        public static string GetValue(string launchParameter, string key)
        {
            if (launchParameter != null && launchParameter.Length > 0)
            {
                string[] keyAndValue;
                int index = launchParameter.IndexOf(":", 0);
                if (index > 0)
                {
                    launchParameter = launchParameter.Remove(0, index + 1);
                }
                string[] launchParameters = launchParameter.Split(new char[] { '&' });
                foreach (String parameter in launchParameters)
                {
                    keyAndValue = parameter.Split(new char[] { '=' });
                    if (keyAndValue[0] == key)
                    {
                        return keyAndValue[1];
                    }
                }
            }
            return "";
        }
    }
}
