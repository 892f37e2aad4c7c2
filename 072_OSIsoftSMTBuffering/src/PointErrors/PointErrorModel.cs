/*
 * Backs the point errors window. It holds the list of point errors and offers commands to close
 * the owning window and to replace point IDs with point names. The translate command runs the work
 * on a background task. That task groups the errors by server name, ignoring case, then queries
 * each server in parallel for streams whose IDs match the stored names. It writes each found name
 * back into every matching error, and because PointName raises PropertyChanged, a bound view sees
 * the new names as they are set.
 */
using OSIsoft.I18N;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Net;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace OSIsoft.SMT.Buffering.PointErrors
{
    using System.Collections.Generic;
    
    public class PointErrorModel
    {
        Window Owner;

        public PointErrorModel(Window owner)
        {
            PointErrors = new List<PointError>();
            Owner = owner;
        }

        public List<PointError> PointErrors { get; private set; }

        public ICommand TranslatePointIdsToNamesCommand
        {
            get
            {
                return new DelegateCommand(
                    x => 
                    {
                        // The command returns without waiting for the task, and the task sets the
                        // UI culture on its own thread before translating.
                        Task.Factory.StartNew(() => { LanguageRegistry.SetMyCurrentThreadUICulture(true); TranslatePointIdsToNames(); });
                    },
                    y => { return true; });

                }
            }

        public ICommand CloseCommand
        {
            get
            {
                return new DelegateCommand(
                    x =>
                    {
                        // Closing does nothing when the model was built without an owner window.
                        if (Owner != null)
                        {
                            Owner.Close();
                        }
                    },
                    y => { return true; });

            }
        }
        public void TranslatePointIdsToNames()
        {
            // Because grouping ignores case, errors for "SERVER1" and "server1" share one group,
            // one connection and one query.
            Dictionary<string, List<PointError>> serverToPointErrors = new Dictionary<string, List<PointError>>(StringComparer.InvariantCultureIgnoreCase);
            foreach(PointError pointError in PointErrors)
            {
                if (!serverToPointErrors.ContainsKey(pointError.ServerName))
                {
                    serverToPointErrors.Add(pointError.ServerName, new List<PointError>());
                }
                serverToPointErrors[pointError.ServerName].Add(pointError);
            }

            Parallel.ForEach(serverToPointErrors, (server) => 
            {
                LanguageRegistry.SetMyCurrentThreadUICulture(true);
                ClientChannel serverChannel = null;
                try
                {
                    serverChannel = ClientChannel.Create(server.Key, Globals.PISDKRegDP);
                }
                catch(Exception)
                {
                    // If a server cannot be connected, it is skipped and its errors keep their ID
                    // text, while the other servers still run.
                    return;
                }

                List<object> pointIds = new List<Object>();
                foreach (PointError pointError in server.Value)
                {
                    // Before translation, PointName holds the point ID as text, and that text is
                    // what the ID query is given.
                    pointIds.Add(pointError.PointName);
                }

                IEnumerable<Stream> pointStreams = StreamDirectory.FindStreams(serverChannel, StreamAttributes.GetAttributeIdentifier(StreamAttribute.Id), pointIds, 10000);
                foreach(Stream point in pointStreams)
                {
                    foreach (PointError pointError in PointErrors)
                    {
                        // The scan covers the whole list, so only errors from this body's server
                        // are considered, using the same case-insensitive rule as the grouping.
                        if (String.Equals(pointError.ServerName, server.Key, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // The match uses the ID's text form, so once an error has been renamed
                            // it no longer matches any ID.
                            if (pointError.PointName == point.ID.ToString())
                            {
                                pointError.PointName = point.Name;
                            }
                        }
                    }
                }

            });
        }
    }
}
