/*
 * Holds the three settings a processor needs: calculation group name, default trace level and PI
 * System ID. It builds the manager-to-processor WCF host and channel factory keyed on the group
 * name. One constructor takes typed values and the other parses a command-line array.
 * GetCommandLineArgumentsString writes the values back in the same order, so its space-split
 * output can feed the array constructor as long as the group name has no spaces.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AN.WCF;
using System;
using System.ServiceModel;

namespace OSIsoft.AN.Service
{
    internal class ANProcessorConfiguration : IANProcessorConfiguration, IANWCFClientConfigurator<IANManagerToProcessorWCFContract>
    {
        private readonly string _calculationGroupName;
        /// <summary>
        /// Stored as an int so the array constructor can parse it straight into the field; the
        /// property casts it back to the enum.
        /// </summary>
        private readonly int _defaultTraceLevel;
        private readonly Guid _piSystemID;

        public ANProcessorConfiguration(string calculationGroupName, AFTraceSwitchLevel defaultTraceLevel, Guid piSystemID)
        {
            if (calculationGroupName == null)
            {
                throw new ArgumentNullException(nameof(calculationGroupName));
            }

            _calculationGroupName = calculationGroupName;
            _defaultTraceLevel = (int)defaultTraceLevel;
            _piSystemID = piSystemID;
        }

        /// <summary>
        /// Expects args[0] as the group name, args[1] as an integer trace level and args[2] as a
        /// GUID; any extra elements are ignored.
        /// </summary>
        public ANProcessorConfiguration(string[] processorCommandLineArgs)
        {
            if (processorCommandLineArgs == null)
            {
                throw new ArgumentNullException(nameof(processorCommandLineArgs));
            }

            if (processorCommandLineArgs.Length < 3)
            {
                throw new ArgumentException("Calculation group, default trace level and PISystem ID must be specified in command line arguments");
            }

            _calculationGroupName = processorCommandLineArgs[0];
            // Only numeric text parses, so "4" works but an enum member name does not. A number
            // outside the enum's defined values is still accepted, because the property only casts
            // it.
            if (!Int32.TryParse(processorCommandLineArgs[1], out _defaultTraceLevel))
            {
                throw new InvalidOperationException(String.Format("Invalid trace level {0}", processorCommandLineArgs[1]));
            }

            // A missing or malformed GUID leaves Guid.Empty without raising an error.
            Guid.TryParse(processorCommandLineArgs[2], out _piSystemID);
        }

        public string CalculationGroupName
        {
            get
            {
                return _calculationGroupName;
            }
        }

        public AFTraceSwitchLevel DefaultTraceLevel
        {
            get
            {
                return (AFTraceSwitchLevel)_defaultTraceLevel;
            }
        }

        public Guid PISystemID
        {
            get
            {
                return _piSystemID;
            }
        }

        /// <summary>
        /// The host and the channel factory are both keyed on the group name, so a processor's host
        /// and the factory for the same group address the same endpoint.
        /// </summary>
        public ServiceHost GetManagerToProcessorServiceHost(IANManagerToProcessorWCFContract instanceToHost)
        {
            return ANManagerToProcessorWCFConfigurator.GetServiceHost(instanceToHost, _calculationGroupName);
        }

        public ChannelFactory<IANManagerToProcessorWCFContract> GetChannelFactory()
        {
            return ANManagerToProcessorWCFConfigurator.GetChannelFactory(_calculationGroupName);
        }

        /// <summary>
        /// Produces "group level guid", for example "GroupA 4 " followed by the GUID in its default
        /// hyphenated form, which Guid.TryParse reads back.
        /// </summary>
        internal string GetCommandLineArgumentsString()
        {
            return string.Format("{0} {1} {2}", _calculationGroupName, _defaultTraceLevel, _piSystemID);
        }
    }
}
