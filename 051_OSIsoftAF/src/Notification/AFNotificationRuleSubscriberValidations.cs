/*
 * Exposes the child subscriber collection held in _subscribers, the same collection that loading,
 * copying, lookup and export walk through.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;

using AF = OSIsoft.AF;
using AFASSET = OSIsoft.AF.Asset;
using AFDATA = OSIsoft.AF.Data;
using AFSUPPORT = OSIsoft.AF.Support;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Search;
using System.Runtime.Versioning;
using System.Collections.Concurrent;

namespace OSIsoft.AF.Notification
{
	public sealed partial class AFNotificationRuleSubscriber : AFObject, IAFNamedObject
	{
		public AFNotificationRuleSubscribers Subscribers { get { return _subscribers; } }
	}
}
