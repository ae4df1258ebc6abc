using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using log4net;
using SoltaLio;
using SoltaLio.Domain;
using SoltaLio.PartsWriterUtility;
using SoltaLio.MonitorLaunchEPC;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using Newtonsoft.Json;

namespace SoltaLio
{
    public class LaunchEpcMonitoringHandler : Handler
    {
        // Per-design constants - all OEM's will use this same address to negotiate a unique pipe create request.
        private string LAUNCHEPCADDRESS = "net.pipe://localhost/LaunchEPCServer";

        // Creating Launch EPC Object
        LaunchEpcHandler launchEpcHandler = new LaunchEpcHandler();

        // Encoding attribute of the OEM ID parameter in the request
        private string oemEncoding;

        //flag to determine Launch Epc registered or not
        public bool isOEMRegistered;

        // flag to determine that continue polling or not
        public bool isPollingStarted;

        // creating or opening a new namedpipe.
        private System.ServiceModel.NetNamedPipeBinding binding;

        // Attribute to create LaunchEPC Controller Object
        private global::SoltaLio.MonitorLaunchEPC.LaunchEPCController launchEPCController;

        // Attribute to form a Dictionary with threads corresponding to each OEM.
        private Dictionary<string, Thread> threadPool = new Dictionary<string, Thread>();

        // Attribute to form a Dictionary with service host corresponding to each OEM.
        private Dictionary<string, ServiceHost> serviceHostStorage = new Dictionary<string, ServiceHost>();

        // Attribute to store response from the consumer thread of each OEM
        private ConcurrentDictionary<string, string> respFromNamedPipe = new ConcurrentDictionary<string, string>();

        // logger attribute
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // queue of each OEM to store output from PollingLaunecEpcMonitor from named pipe
        public ConcurrentDictionary<string, Queue<string>> queue = new ConcurrentDictionary<string, Queue<string>>();

        // Service host exposing the Launch EPC named pipe endpoint.
        public ServiceHost WrapperHost { get; protected set; }

        /// <param name="requestData"> requestData </param>
        /// <param name="handler"> handler </param>
        /// <returns> String </returns>
        /// <exception cref="System.Exception"> exception  </exception>
        public override string processRequestData(string requestData, string handler)
        {
            log.Debug("LaunchEpcMonitoringHandler.processRequest() enter");
            string responseString = "";
            LaunchEpcMonitorRequestBean request = null;

            try
            {

                request = readRequestData(ISUtility.unescapeXmlEntities(requestData), handler);

                string method = "";
                method = request.getMethod();


                //check if EPC Monitoring process is started
                if (method.Equals(SoltaLioConstants.MONITOR_EPC, StringComparison.CurrentCultureIgnoreCase))
                {
                    log.Debug("OEM Registration Check for" + request.getOemId());
                    string oemRegistrationStatus = launchEpcHandler.namedPipeConfiguration(SoltaLioConstants.LAUNCH_EPC_IS_OEM_REGISTERED_FUNCTION, request.getOemId(), null, null);

                    log.Debug("<-- isOEMRegisted -->" + oemRegistrationStatus);

                    if (oemRegistrationStatus.Equals(SoltaLioConstants.SUCCESSFUL, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // incase OEM is registered, check if named pipe is not created
                        log.Debug("Named Pipe Check for OEM :" + request.getOemId());
                        if (!IsAppRunning(LAUNCHEPCADDRESS + "/" + request.getOemId()))
                        {
                            // check if Existing Configuration found for the OEM
                            string existingNamedPipeConfiguration = launchEpcHandler.namedPipeConfiguration(SoltaLioConstants.LAUNCH_EPC_GET_PARAMETER_FUNCTION, request.getOemId(), SoltaLioConstants.NAMEDPIPE_CONFIGURATON, null);

                            log.Debug("Existing Named Pipe configuration --> " + existingNamedPipeConfiguration);

                            // if Existing Configuration not found then create named pipe with new OEM entry
                            if (existingNamedPipeConfiguration.Equals(SoltaLioConstants.NOTSUCCESSFUL, StringComparison.CurrentCultureIgnoreCase))
                            {
                                // Configuration setup for new OEM
                                log.Debug("Into condition where existing configuration is NotSuccessful.");

                                createOrRestartNamedPipe(request.getOemId(), false);

                                setPollingStarted(true);

                                // Start Timeout Thread
                                Thread thread = new Thread(this.consumer);
                                thread.Name = request.getOemId();
                                log.Debug("Starting lock for Thread Name :: " + thread.Name);
                                this.addToDict(thread.Name, thread);
                                thread.Start();
                                thread.Join();

                                request.setLaunchEpcStatusResponse(respFromNamedPipe[request.getOemId()]);
                            }
                            // if Existing Configuration found then create named pipe with existing OEM entry
                            else
                            {
                                // Configuration setup for existing OEM
                                log.Debug("Into condition where existing configuration is found.");

                                createOrRestartNamedPipe(request.getOemId(), true);
                                setPollingStarted(true);

                                // Start Timeout Thread
                                Thread thread = new Thread(this.consumer);
                                thread.Name = request.getOemId();
                                log.Debug("Starting lock for Thread Name :: " + thread.Name);
                                this.addToDict(thread.Name, thread);
                                thread.Start();
                                thread.Join();

                                request.setLaunchEpcStatusResponse(respFromNamedPipe[request.getOemId()]);
                            }

                        }
                        // in case named pipe already exists then start timeout thread.
                        else if (serviceHostStorage.ContainsKey(request.getOemId()))
                        {
                            // Start Timeout Thread
                            Thread thread = new Thread(this.consumer);                            
                            thread.Name = request.getOemId();
                            log.Debug("Starting lock for Thread Name :: " + thread.Name);
                            this.addToDict(thread.Name, thread);                            
                            thread.Start();
                            thread.Join();
                           
                            request.setLaunchEpcStatusResponse(respFromNamedPipe[request.getOemId()]);                            
                        }
                        // in case polling is going on 
                        else
                        {
                            request.setLaunchEpcStatusResponse("Polling Process is already in execution");
                        }

                    }
                    // in case OEM is not registered.
                    else
                    {
                        request.setLaunchEpcStatusResponse("OEM Not Registered");
                    }

                    // converting response to xml
                    responseString = createResponse(request);
                    
                }
                else if (method.Equals(SoltaLioConstants.STOP_MONITOR_EPC, StringComparison.CurrentCultureIgnoreCase))
                {

                    // incase object of OEM is in dictionary
                    if (serviceHostStorage.ContainsKey(request.getOemId()))
                    {
                        if (IsAppRunning(LAUNCHEPCADDRESS + "/" + request.getOemId()))
                        {
                            var host = serviceHostStorage[request.getOemId()];
                            serviceHostStorage.Remove(request.getOemId());
                            setPollingStarted(false);
                            host.Close(TimeSpan.FromMilliseconds(1000));
                            log.Debug("Wrapper Host Closed");

                            request.setLaunchEpcStatusResponse("True");

                            // release the waiting consumer thread
                            log.Debug("Thread pool count ::" + threadPool.Count);
                            log.Debug("Is thread in pool for " + request.getOemId() + " " + threadPool.ContainsKey(request.getOemId()));
                            if (threadPool.ContainsKey(request.getOemId()))
                            {

                                Thread thr = threadPool[request.getOemId()];
                                log.Debug("Fetch thread from thread pool " + thr.Name);
                                lock (thr)
                                {
                                    Queue<string> oemQueue = queue.GetOrAdd(request.getOemId(), new Queue<string>());
                                    lock (oemQueue)
                                    {
                                        oemQueue.Enqueue("Polling process stopped");
                                    }
                                    Monitor.PulseAll(thr);
                                }
                                
                            }
                        }
                        else
                        {
                            log.Debug("Into condition polling is not started");
                            request.setLaunchEpcStatusResponse("Polling is not started yet");
                        }
                    }
                    else
                    {
                        log.Debug("Into condition where object is not in dict");
                        request.setLaunchEpcStatusResponse("Polling is not started yet");
                    }

                    // converting response to xml
                    responseString = createResponse(request);
                }
                else
                {
                    responseString = createFault(request, "LaunchEpcMonitoringHandler processRequest unable to handle method named '" + method + "'", SoltaLioConstants.ERROR_CODE_500);
                }
            }
            catch (Exception e)
            {
                log.Error("Error in LaunchEpcMonitoringHandler " + e);
                responseString = createFault(request, e.Message, SoltaLioConstants.ERROR_CODE_500);
            }

            return responseString;

        }


        /// <param name="request"> request </param>
        /// <returns> String </returns>
        public string createResponse(LaunchEpcMonitorRequestBean request)
        {
            StringBuilder response = new StringBuilder();

            response.Append("<AirAxBridgeResponse Version = \"" + System.Security.SecurityElement.Escape(request.getVersion()) + "\">\n");

            createCommonResponseParameters(response, request);

            response.Append("<ResponseDataArea>\n");
            response.Append(" \t<Method>" + System.Security.SecurityElement.Escape(request.getMethod()) + "</Method>\n");
            response.Append(" \t<ReturnValue>" + request.getLaunchEpcStatusResponse() + "</ReturnValue>\n");
            response.Append("\t<Oem>"+System.Security.SecurityElement.Escape(request.getOemId())+"</Oem>\n");
            response.Append("</ResponseDataArea>\n");

            response.Append("</AirAxBridgeResponse>\n");

            return Convert.ToString(response);
        }

        /// <param name="request"> request </param>
        /// <param name="reponseString"> reponseString </param>
        /// <param name="faultCode"> faultCode </param>
        /// <returns> String </returns>
        public override string createFault(RequestBean request, String reponseString, String faultCode)
        {

            if (request == null)
            {
                request = new IPSRequestBean();
            }

            StringBuilder response = new StringBuilder();

            response.Append("<AirAxBridgeFault>\n");

            createCommonResponseParameters(response, request);

            response.Append("<Fault>\n");
            response.Append("\t<Method>" + System.Security.SecurityElement.Escape(request.getMethod()) + "</Method>\n");
            response.Append("\t<FaultCode>" + faultCode + "</FaultCode>\n");
            response.Append("\t<FaultString>" + System.Security.SecurityElement.Escape(reponseString) + "</FaultString>\n");
            response.Append("</Fault>\n");

            response.Append("</AirAxBridgeFault>\n");

            return Convert.ToString(response);
        }

        /// <param name="requestData"> requestData </param>
        /// <param name="handler"> handler </param>
        /// <returns> LaunchEpcMonitorRequestBean </returns>
        public LaunchEpcMonitorRequestBean readRequestData(string requestData, String handler)
        {
            LaunchEpcMonitorRequestBean launchEpcMonitoringRequestBean = null;

            XmlDocument xmlReq = getDocumentFromRequest(requestData);

            launchEpcMonitoringRequestBean = new LaunchEpcMonitorRequestBean();

            launchEpcMonitoringRequestBean.setDestination(handler);

            readCommonRequestParameters(xmlReq, launchEpcMonitoringRequestBean);

            oemEncoding = ISUtility.getXpathValues(xmlReq, SoltaLioConstants.LAUNCH_EPC_OEM_EXPR_ENCODING);

            if (oemEncoding != null && oemEncoding.Equals(SoltaLioConstants.ENCODING_TYPE, StringComparison.CurrentCultureIgnoreCase))
            {
                launchEpcMonitoringRequestBean.setOemId(ISUtility.decode(ISUtility.getXpathValues(xmlReq, SoltaLioConstants.LAUNCH_EPC_OEM_EXPR)));
            }
            else
            {
                launchEpcMonitoringRequestBean.setOemId(ISUtility.getXpathValues(xmlReq, SoltaLioConstants.LAUNCH_EPC_OEM_EXPR));
            }

            launchEpcMonitoringRequestBean.setDestination(handler);
            log.Debug(logRequest(launchEpcMonitoringRequestBean));

            return launchEpcMonitoringRequestBean;
        }

        /// <param name="request"> request </param>
        /// <returns> String </returns>
        public string logRequest(LaunchEpcMonitorRequestBean request)
        {
            StringBuilder request_xml = new StringBuilder();



            request_xml.Append("<AirAxBridgeRequest Version =\"" + request.getVersion() + "\">\n");

            createCommonResponseParameters(request_xml, request);

            request_xml.Append("<RequestDataArea>\n");
            request_xml.Append(" \t<Method>" + request.getMethod() + "</Method>\n");
            request_xml.Append("</RequestDataArea>\n");

            request_xml.Append("</AirAxBridgeRequest>\n");

            return Convert.ToString(request_xml);
        }

        // this function is used to create or restart named pipe, for one OEM at a time
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void createOrRestartNamedPipe(string oemId, bool isAlreadyCreated)
        {
            try
            {
                log.Debug("Into createOrRestartNamedPipe() for OEM " + oemId);

                launchEPCController = new LaunchEPCController(queue.GetOrAdd(oemId, new Queue<string>()), threadPool);
                // Create the service host to get control values.
                this.WrapperHost = new ServiceHost(launchEPCController);

                // Configure the service host to include exception details in faults.
                ServiceDebugBehavior debugBehavior = WrapperHost.Description.Behaviors.Find<ServiceDebugBehavior>();
                if (debugBehavior == null)
                {
                    WrapperHost.Description.Behaviors.Add(new ServiceDebugBehavior() { IncludeExceptionDetailInFaults = true });

                }
                else
                {
                    if (!debugBehavior.IncludeExceptionDetailInFaults)
                    {
                        // this is to allow the Exception details to be sent to client.
                        debugBehavior.IncludeExceptionDetailInFaults = true;
                    }
                }

                ((ServiceBehaviorAttribute)WrapperHost.Description.Behaviors[typeof(ServiceBehaviorAttribute)]).InstanceContextMode = InstanceContextMode.Single;

                binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None); // create named pipe with security mode None

                WrapperHost.AddServiceEndpoint(typeof(global::SoltaLio.MonitorLaunchEPC.LaunchEPCInterface), binding, LAUNCHEPCADDRESS + "/" + oemId);  // endpoint for Launch EPC server

                WrapperHost.Open();

                if (serviceHostStorage.ContainsKey(oemId))
                {
                    serviceHostStorage.Remove(oemId);
                    serviceHostStorage.Add(oemId, WrapperHost);
                }
                else
                {
                    serviceHostStorage.Add(oemId, WrapperHost);
                }

                log.Debug("restarting or opening a new pipe");

                if (!isAlreadyCreated)
                {
                    log.Debug("Adding entry in Launch EPC Config file for OEM :: " + oemId);
                    launchEpcHandler.namedPipeConfiguration(SoltaLioConstants.LAUNCH_EPC_SET_PARAMETER_FUNCTION, oemId, SoltaLioConstants.NAMEDPIPE_CONFIGURATON, LAUNCHEPCADDRESS + "/" + oemId);
                }

            }
            catch (Exception e)
            {
                log.Error("Exception occured for starting :: " + oemId + " :: " + e);
                
            }
        }

        /// <returns> boolean </returns>
        public bool isIsOEMRegistered()
        {
            return isOEMRegistered;
        }

        /// <param name="isOEMRegistered"> isOEMRegistered </param>
        public void setIsOEMRegistered(bool isOEMRegistered)
        {
            this.isOEMRegistered = isOEMRegistered;
        }

        /// <returns> boolean </returns>
        public bool IsPollingStarted()
        {
            return isPollingStarted;
        }

        /// <param name="isPollingStarted"> isPollingStarted </param>
        public void setPollingStarted(bool isPollingStarted)
        {
            this.isPollingStarted = isPollingStarted;
        }

        /// <param name="sharedQueue"> sharedQueue </param>
        public void setQueue(ConcurrentDictionary<string, Queue<string>> sharedQueue)
        {
            this.queue = sharedQueue;
        }

        /// <returns> ConcurrentDictionary<string, Queue<string>> </returns>
        public ConcurrentDictionary<string, Queue<string>> getQueue()
        {
            return this.queue;
        }

        //This method will check whether the EPC Server Named pipe is up and running.
        public bool IsAppRunning(string namedPipeUrl)
        {
            NetNamedPipeBinding binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
            LaunchEPCInterface channel;

            EndpointAddress address = new EndpointAddress(new Uri(namedPipeUrl));

            channel = ChannelFactory<LaunchEPCInterface>.CreateChannel(binding, address);

            bool isAlive;
            try
            {
                isAlive = channel.IsAlive();
            }
            catch (Exception e)
            {
                log.Error(e.Message);
                isAlive = false;
            }
            ((IClientChannel)channel).Abort();
            return isAlive;
        }

        // this function is to block the thread as a consumer for each thread for each OEM with timeout.
        public void consumer()
        {
            Thread thread = Thread.CurrentThread;
            Queue<string> oemQueue = this.queue.GetOrAdd(thread.Name, new Queue<string>());
            lock (thread)
            {
                log.Debug("Start consuming for :: " + thread.Name);
                Monitor.Wait(thread,30 * 1000); // thread will wait 30 secs                
            }
            log.Debug("lock ends");

            lock (oemQueue)
            {
            if (!oemQueue.Any())
            {
                log.Debug("Writing Timeout Response");
                respFromNamedPipe[thread.Name] = "Request Timeout! No launch parameters received";
            }
            else
            {
                respFromNamedPipe[thread.Name] = FileWritingUtility.escapeXmlEntities(oemQueue.Dequeue());
                log.Debug("consuming : " + respFromNamedPipe[thread.Name]);
            }            
            }

        }


        // this function adds the thread of an OEM to the pool, replacing any earlier thread for that OEM.
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void addToDict(string threadName, Thread threadObject)
        {
            log.Debug("Adding " + threadName + " Thread to pool");
            if (threadPool.ContainsKey(threadName))
            {
                threadPool.Remove(threadName);
                threadPool.Add(threadName, threadObject);
            }
            else
            {
                threadPool.Add(threadName, threadObject);
            }
        }
    }
}
