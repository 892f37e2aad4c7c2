/*
 * Sorts a set of services so that dependents come before the services they rely on, which is the
 * stopping order, and reverses this for starting. Duplicates are collapsed by lowercase name, and
 * only dependencies inside the given set affect the order. When a pass over the remaining services
 * can place none of them, as with a dependency cycle, the details are logged and an exception is
 * thrown.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;

namespace SetupDialogs
{
    /// <summary>
    /// For Services with no dependencies, result is undefined. 
    /// </summary>
    public static class OrderedServiceShutdownAndStartupHelper
    {

        /// <summary>
        /// Keys by lowercase service name; when a name repeats, the first ServiceController is kept
        /// and later ones are dropped.
        /// </summary>
        private static void InitializeUnorderedDictionary(List <ServiceController> servicelist, out Dictionary<String, ServiceController> dictUnordered)
        {
            dictUnordered = new Dictionary<String, ServiceController>();
            foreach (ServiceController service in servicelist)
            {
                if (!dictUnordered.ContainsKey(service.ServiceName.ToLowerInvariant()))
                {
                    dictUnordered.Add(service.ServiceName.ToLowerInvariant(), service);
                }
            }
        }
       public enum ServiceOrder
        {
            Shutdown = 0,
            Startup = 1
        }
       /// <summary>
       /// Dedupes, orders, and returns the ordered dictionary's values as the list.
       /// </summary>
       public static List <ServiceController> GetOrderedServerList(List<ServiceController> servicelist, ServiceOrder order)
        {
            Dictionary<String, ServiceController> dictUnordered;
            InitializeUnorderedDictionary(servicelist, out dictUnordered);
            
            return GetOrderedList(dictUnordered, order).Values.ToList();
        }

        /// <summary>
        /// Each pass places every unplaced service whose in-set dependencies are all placed,
        /// inserting it at the front. With A depending on B, B is placed first giving [b], then A
        /// gives [a, b], so A stops before B; Startup reverses this to [b, a]. An empty set returns
        /// an empty dictionary at once.
        /// </summary>
        private static Dictionary<String, ServiceController> GetOrderedList(Dictionary<String, ServiceController> dictUnordered, ServiceOrder order)
        {
               List<string> addedlist = new List<string>();
                while (addedlist.Count != dictUnordered.Count)
                {
                    int startingcount = addedlist.Count;
                    foreach (ServiceController service in dictUnordered.Values)
                    {
                        if (!addedlist.Contains(service.ServiceName.ToLowerInvariant()))
                        {
                            bool ready = true;
                            foreach (ServiceController subservice in service.ServicesDependedOn)
                            {
                                // Dependencies outside the given set are ignored, so they never
                                // block a service.
                                if (dictUnordered.ContainsKey(subservice.ServiceName.ToLowerInvariant()))
                                {
                                    if (!addedlist.Contains(subservice.ServiceName.ToLowerInvariant()))
                                    {
                                        ready = false;
                                    }
                                }
                            }
                            if (ready)
                            {
                                addedlist.Insert(0, service.ServiceName.ToLowerInvariant()); 
                            }
                        }
                    }

                    // A pass that places nothing means the remaining services wait on each other,
                    // and further passes would repeat forever.
                    if (startingcount == addedlist.Count)
                    {
                        Logger.LogMessage(String.Format("Logic error with determining list of services to stop. Services added: {0}. Services expected: {1}. Terminating installation dialog.",
                            startingcount, dictUnordered.Count));
                        StringBuilder sb = new StringBuilder();
                        foreach (string s in addedlist)
                        {
                            if (sb.Length > 0 )
                            {
                                sb.Append(",");
                            }
                            sb.Append(s);
                        }
                        Logger.LogMessage(String.Format("Added: {0}", sb.ToString()));
                        StringBuilder sb2 = new StringBuilder();
                        foreach (ServiceController service in dictUnordered.Values)
                        {
                            if (sb2.Length > 0)
                            {
                                sb2.Append(",");
                            }
                            sb2.Append(service.ServiceName);
                        }
                        Logger.LogMessage(String.Format("Expected: {0}", sb2.ToString()));
                        throw new System.Exception(String.Format("Fatal logic error with determining list of services to stop."));
                    }
                }
                if (order == ServiceOrder.Startup)
                {
                    addedlist.Reverse();
                }
                // Keys are already lowercase, and entries are added in the final order for
                // GetOrderedServerList to read back.
                Dictionary<String, ServiceController> dictOrdered = new Dictionary<string,ServiceController>();
                foreach (string servicename in addedlist)
                {
                    dictOrdered.Add(servicename.ToLowerInvariant(), dictUnordered[servicename.ToLowerInvariant()]);
                }
                return dictOrdered;
        }

    }
}
