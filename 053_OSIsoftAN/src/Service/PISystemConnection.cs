using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AN.Library;
using System;
using System.Diagnostics;
using NLog;
using NLog.Fluent;

namespace OSIsoft.AN.Service
{
    /// <summary>
    /// Represents the methods involved in managing a connection to an AF server.
    /// </summary>
    public class PISystemConnection : IPISystemConnection
    {
        private readonly PISystem _piSystem;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PISystemConnection" /> class with the specified AF server.
        /// </summary>
        /// <param name="pisystem">
        /// <para>
        /// The <see cref="PISystem" /> server instance to use to manage connections.
        /// </para>
        /// </param>
        public PISystemConnection(PISystem pisystem)
        {
            // Fails at construction so TryConnect never has to guard against a null system.
            Validate.NotNull(pisystem, "pisystem");
            _piSystem = pisystem;
        }

        #endregion

        #region Properties and Methods

        /// <summary>
        /// Tries to connect the the AF server managed by this instance.
        /// </summary>
        public PISystemConnectionInfo TryConnect()
        {
            _Logger.Trace().Message($"Checking connectivity to AF server '{_piSystem.Name}'.").Write();

            AFConnectionInfo conInfo = _piSystem.ConnectionInfo;
            var sw = Stopwatch.StartNew();

            // Connect is tried only when not already connected; any exception is swallowed and the
            // outcome is read back from ConnectionInfo below.
            if (conInfo.IsConnected == false)
            {
                try
                {
                    _piSystem.Connect();
                }
                catch (Exception)
                {
                }
            }

            // ConnectionInfo is read again because the earlier snapshot predates the connect
            // attempt.
            AFConnectionInfo conInfoNow = _piSystem.ConnectionInfo;
            string host = conInfoNow.Host;
            bool afConnected = conInfoNow.IsConnected;

            // The stopwatch result is used only for the trace message.
            if (_Logger.IsTraceEnabled)
            {
                sw.Stop();
                _Logger.Trace()
                    .Message($"Connection to AF server '{_piSystem.Name}': {(afConnected ? "Ok" : "Failed")}. Elapsed: {sw.ElapsedMilliseconds} ms.")
                    .Write();
            }

            return new PISystemConnectionInfo()
            {
                HostName = host,
                IsConnected = afConnected
            };
        }

        #endregion Properties and Methods
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
    }


    public class PISystemConnectionInfo
    {
        public string HostName { get; set; }
        public bool IsConnected { get; set; }
    }
}
