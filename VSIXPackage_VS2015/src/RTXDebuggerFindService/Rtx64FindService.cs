using System;
using System.Threading;
using System.ServiceModel.Discovery;
using System.ServiceModel;
using RtDbg.RtDbgServiceRef;

namespace RTXDebuggerFindService
{
    /// <summary>
    /// Finds the debug service for one IP address through UDP discovery, then calls it. Discovery
    /// state is static, so every instance shares the address and the result. The latest
    /// constructor's values are the ones used; each search waits on a cancellation source of its
    /// own.
    /// </summary>
    class Rtx64FindService : IDisposable
    {
        private static DiscoveryClient discoveryClient;
        private static EndpointAddress RtxdbgserviceAddress;
        private CancellationTokenSource cts;
        private static string _IpAddressToFind;
        private double _timeoutinsec;
        private BasicHttpBinding BasicHttpBinding;
        private RtServiceClient RtServiceclient;

        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// Clears the shared search settings, disposes this instance's cancellation source and
        /// closes the service client.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposing) return;
            IpAddressToFind = null;
            TimeOutInSeconds = 0.0;
            cts.Dispose();
            if (RtServiceclient != null)
                RtServiceclient.Abort();
        }
        private double TimeOutInSeconds
        {
            set { _timeoutinsec = value; }
            get { return this._timeoutinsec; }
        }
        private static string IpAddressToFind
        {
            get { return _IpAddressToFind; }
            set { _IpAddressToFind = value; }
        }
        public Rtx64FindService(string IpAddress, double TimeOut)
        {
            IpAddressToFind = IpAddress;
            TimeOutInSeconds = TimeOut;
            cts = new CancellationTokenSource();
            BasicHttpBinding = new BasicHttpBinding();
        }


        /// <summary>
        /// Returns the discovered address text only when it contains IpAddress. Returns null when
        /// discovery found nothing or found another host.
        /// </summary>
        public string GetRtxUri(string IpAddress)
        {
            string result = null;
            if (RtxdbgserviceAddress != null)
            {
                result = RtxdbgserviceAddress.ToString();
                if (result.Contains(IpAddress))
                    return result;
                else
                    return null;
            }
            return result;
        }


        /// <summary>
        /// Each search hands its own cancellation source to FindAsync as the user state, so the
        /// handlers end the wait of the search that raised them.
        /// </summary>
        private static void discoveryClient_FindCompleted(object sender, FindCompletedEventArgs e)
        {
            ((CancellationTokenSource)e.UserState).Cancel();
        }
        /// <summary>
        /// The endpoint's host must equal the address searched for. The first match is stored and
        /// ends the wait in FindService.
        /// </summary>
        private static void discoveryClient_FindProgressChanged(object sender, FindProgressChangedEventArgs e)
        {
            if (string.Equals(e.EndpointDiscoveryMetadata.Address.Uri.Host, IpAddressToFind, StringComparison.OrdinalIgnoreCase))
            {
                RtxdbgserviceAddress = e.EndpointDiscoveryMetadata.Address;
                ((CancellationTokenSource)e.UserState).Cancel();
            }
        }
        /// <summary>
        /// Blocks until an endpoint matches or the find ends after TimeOutInSeconds, so 5.0 waits
        /// about five seconds at most. Returns at once when the address is null or the timeout is
        /// zero or negative.
        /// </summary>
        public void FindService()
        {
            if ((IpAddressToFind == null) || (TimeOutInSeconds <= 0) || (cts == null))
                return;
            var arg = new UdpDiscoveryEndpoint();
            discoveryClient = new DiscoveryClient(arg);
            var criteria = new FindCriteria(typeof(IRtService)) { Duration = TimeSpan.FromSeconds(TimeOutInSeconds) };

            discoveryClient.FindCompleted += discoveryClient_FindCompleted;
            discoveryClient.FindProgressChanged += discoveryClient_FindProgressChanged;
            // A source that an earlier search cancelled would end this wait at once.
            cts.Dispose();
            cts = new CancellationTokenSource();
            var token = cts.Token;

            // Cleared before the search so an earlier result is not reported for this one.
            RtxdbgserviceAddress = null;
            discoveryClient.FindAsync(criteria, cts);
            token.WaitHandle.WaitOne();
            discoveryClient.CancelAsync(cts);
            discoveryClient.Close();
           
        }
        /// <summary>
        /// The client is created on first use with the address discovery stored at that moment, and
        /// it is reused afterwards. A failed call, or one made when discovery found no service,
        /// returns null here, "" for the status and null for the process list.
        /// </summary>
        public string GetRemoteRtxVersion()
        {
            string result = null;
            try
            {
                if ((RtServiceclient == null) && (BasicHttpBinding != null))
                {
                    RtServiceclient = new RtServiceClient(BasicHttpBinding, RtxdbgserviceAddress);
                }
                result = RtServiceclient.RtDbgGetRtxVersion();
            }
            catch (Exception) { }
            return result;
        }
        public string GetRemoteRtxStatus()
        {
            string result = "";
            try
            {
                if ((RtServiceclient == null) && (BasicHttpBinding != null))
                {
                    RtServiceclient = new RtServiceClient(BasicHttpBinding, RtxdbgserviceAddress);
                }
                result = RtServiceclient.RtDbgGetSubsystemState();
            }
            catch (Exception) { }
            return result;
        }
        public RtProcesses[] GetRemoteRtxProcesses()
        {
            try
            {
                if ((RtServiceclient == null) && (BasicHttpBinding != null))
                {
                    RtServiceclient = new RtServiceClient(BasicHttpBinding, RtxdbgserviceAddress);
                }
                return RtServiceclient.RtDbgEnumProcess();
            }
            catch (Exception) { }
            return null;
        }
    } // class Rtx64FindService
} // namespace RTXDebuggerFindService
