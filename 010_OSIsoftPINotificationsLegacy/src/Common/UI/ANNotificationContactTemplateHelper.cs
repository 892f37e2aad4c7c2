using System.Collections.Generic;
using System.Linq;
using System.Text;

using NCT = OSIsoft.AF.Notification.AFNotificationContactTemplate;
using NCTCollection = System.Collections.Generic.IEnumerable<OSIsoft.AF.Notification.AFNotificationContactTemplate>;
using NCType = OSIsoft.AF.Notification.AFNotificationContactType;
using Resx = OSIsoft.PINotifications.Legacy.Common.UI.Resources;
namespace OSIsoft.PINotifications.Legacy.Common.UI {
public static class ANNotificationContactTemplateHelper {
	private class Path<T> {
		public int EscalationCount;
		public IList<T> NctPath;
		public Path(IList<T> inputPath, int escalationCount) {
			NctPath = inputPath;
			EscalationCount = escalationCount;
		}

		/// <summary>
		/// For items A and B this gives "A"-&gt;"B", each item in quotes.
		/// </summary>
		public override string ToString() {
			bool addComma = false;
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			foreach (T t in NctPath) {
				string comma = addComma ? "->" : string.Empty;
				addComma = true;
				builder.Append(comma + "\"" + t.ToString() + "\"");
			}
			return builder.ToString();
		}
	}

	#region Post-processing
	/// <summary>
	/// After dropping "dropped" NCT to current
	/// 
	/// Scenarios:
	/// 1. current = NCT 1, dropped = Escalation NCT 1, no EMM
	/// 2. current = NCT 1, dropped = NCT 1, where NCT 1 is a parent of Escalation NCT 1, no EMM
	/// 3. current = Escalation NCT 1, dropped = NCT 1, where NCT 1 directly contains (child) Escalation NCT 1, nested EMMs
	/// 4. current = Escalation NCT 1, dropped = NCT 1, where NCT 1 has a parent of Escalation NCT 1, no EMM until traversal hits another Escalation NCT, and must find a non empty path to the target, all in between escalation NCTs must all have non empty paths to another escalation NCT
	/// 
	/// Caviat: Non-Escalation NCTs without any paths to Escalation NCTs are not allowed
	/// </summary>
	/// <param name="currentNct"></param>
	/// <param name="droppedNct"></param>
	/// <param name="foundMsg"></param>
	/// <returns></returns>
	public static bool HasNestedEscalation(NCT currentNct, NCT droppedNct, out string foundMsg) {
		// Null only on the early return. After the guard the message is set even when false is
		// returned, so callers must check the return value.
		foundMsg = null;
		// Dropping onto an individual contact never counts as nesting.
		if (currentNct == null || droppedNct == null || currentNct.ContactType == NCType.IndividualContact) {
			return false;
		}

		foundMsg = string.Format(Resx.N_NestedEscalationNotAllowed, GetNctContactTypeText(droppedNct), droppedNct.Name);

		// (1)
		if (currentNct.ContactType == NCType.Escalation && droppedNct.ContactType == NCType.Escalation) {
			return true;
		}

		// (3)
		bool hasEscal = false; // output
		// Walks the dropped subtree for an escalation team below another. It also sets hasEscal
		// when the subtree holds any escalation team at all.
		if (HasAnyNestedEscalation(droppedNct, ref hasEscal, ref foundMsg, false)) {
			return true;
		}

		// (4)
		bool hasAnyEscalationInItsPath = false;
		
		// Looks from every escalation team in the PI system for paths that reach the drop target.
		// It sets the flag when any such path exists.
		if (HasAnyNestedEscalationPathInPathsToTarget(currentNct, ref hasAnyEscalationInItsPath, ref foundMsg)) {
			return true;
		}

		// No nesting on either side alone, but the dropped object brings an escalation team under
		// a target that already sits below one.
		return hasEscal && hasAnyEscalationInItsPath; // (3)
	}

	private static bool HasAnyNestedEscalationPathInPathsToTarget(NCT target, ref bool anyEscalationDetected, ref string foundMsg) {
		anyEscalationDetected = false;

		IEnumerable<NCT> all;
		// If the full list cannot be read, this check reports nothing.
		if (!TryGetAllNotificationContactTemplateList(target, out all)) {
			return false;
		}

		IEnumerable<NCT> allEscalationNct = all.Where(item => item.ContactType == NCType.Escalation);
		foreach (NCT escalNct in allEscalationNct) {
			bool pathExists; // parent path to target exists
			bool nestedEscalationExistsInAnyValidPath;
			FindAnyEscalationPathInPaths(escalNct, target, out pathExists, out nestedEscalationExistsInAnyValidPath);
			anyEscalationDetected |= pathExists;
			if (nestedEscalationExistsInAnyValidPath) {
				foundMsg = string.Format(Resx.N_NestedEscalationNotSupported, escalNct.Name, GetNctContactTypeText(target), target.Name);
				return true;
			}
		}

		return false;
	}

	private static void FindAnyEscalationPathInPaths(NCT escalNct, NCT target, out bool pathExists, out bool nestedEscalationExistsInAnyValidPath) {
		pathExists = false;
		nestedEscalationExistsInAnyValidPath = false;
		bool stopTraverse = false;
		FindAnyNestedEscalationPathToTargetImpl(escalNct, target, ref nestedEscalationExistsInAnyValidPath, ref pathExists, ref stopTraverse);
	}

	private static void FindAnyNestedEscalationPathToTargetImpl(NCT current, NCT target, ref bool nestedEscalationDetected, ref bool pathExists, ref bool stopRetrieving, int escalationCount = 0) {
		// Individual contacts are leaves. Once nesting is found, stopRetrieving ends every
		// remaining branch.
		if (current.ContactType == NCType.IndividualContact | stopRetrieving) {
			return;
		}

		if (current.ContactType == NCType.Escalation) {
			// Counts escalation teams on this path, including the start. It is passed by value, so
			// sibling branches do not share counts. E.g. Esc A -> Group -> Esc B (target) reaches
			// 2, which means nesting.
			escalationCount++;
		}

		// Matched by ID, not by object reference.
		if (current.ID == target.ID) {
			pathExists = true;
			if (escalationCount > 1) {
				stopRetrieving = true;
				nestedEscalationDetected = true;
			}
			return;
		}

		foreach (NCT child in current.NotificationContactTemplates) {
			FindAnyNestedEscalationPathToTargetImpl(child, target, ref nestedEscalationDetected, ref pathExists, ref stopRetrieving, escalationCount);
		}
	}

	private static bool TryGetAllNotificationContactTemplateList(NCT nct, out IEnumerable<NCT> nctList) {
		nctList = null;
		try {
			IEnumerable<NCT> all = nct.PISystem.NotificationContactTemplates;
			// Materialized here so that failures while enumerating are caught by this try.
			nctList = all.ToList();
		} catch (System.Exception) {
			nctList = null;
		}

		if (nctList == null) {
			return false;
		} else {
			return true;
		}
	}

	private static bool HasAnyNestedEscalationImpl(NCT current, ref bool escalExists, bool escalationAncestorExists = false) {
		if (current.ContactType == NCType.IndividualContact) {
			return false;
		}

		// escalExists records any escalation team visited, even when none is nested.
		if (current.ContactType == NCType.Escalation) {
			escalExists = true;
			if (escalationAncestorExists) {
				return true;
			}
		}

		escalationAncestorExists |= current.ContactType == NCType.Escalation; // Delay assignment until later to check earlier, since it's itself this time

		foreach (NCT child in current.NotificationContactTemplates) {
			if (HasAnyNestedEscalationImpl(child, ref escalExists, escalationAncestorExists)) {
				return true;
			}
		}

		return false;
	}

	private static bool HasAnyNestedEscalation(NCT current, ref bool escalExists, ref string foundMsg, bool escalationAncestorExists = false) {
		bool foundEscalationNct = HasAnyNestedEscalationImpl(current, ref escalExists, escalationAncestorExists);
		if (foundEscalationNct) {
			foundMsg = string.Format(Resx.N_NestedEscalationOnDroppedObject, GetNctContactTypeText(current), current.Name);
		}
		return foundEscalationNct;
	}

	private static bool HasAnyNestedEscalation(NCT current, bool escalationAncestorExists = false) {
		if (current.ContactType == NCType.IndividualContact) {
			return false;
		}

		if (current.ContactType == NCType.Escalation && escalationAncestorExists) {
			return true;
		}

		escalationAncestorExists |= current.ContactType == NCType.Escalation; // Delay assignment until later to check earlier, since it's itself this time

		foreach (NCT child in current.NotificationContactTemplates) {
			if (HasAnyNestedEscalation(child, escalationAncestorExists)) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Any other contact type gives an empty string in the message.
	/// </summary>
	private static string GetNctContactTypeText(NCT nct) {
		if (nct == null) {
			return string.Empty;
		}

		if (nct.ContactType == NCType.Escalation) {
			return Resx.N_EscalationTeam_lowercase;
		}

		if(nct.ContactType == NCType.Group) {
			return Resx.N_Group_lowercase;
		}

		if(nct.ContactType == NCType.IndividualContact) {
			return Resx.N_Individual_lowercase;
		}

		return string.Empty;
	}
	#endregion
}
}
