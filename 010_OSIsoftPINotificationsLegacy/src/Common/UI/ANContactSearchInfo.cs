/*
 * Carries a search filter, an AFSearchField and an expanded flag that starts true; the
 * parameterless constructor searches Name with "A*".
 */
using OSIsoft.AF;
namespace OSIsoft.PINotifications.Legacy.Common.UI {
public class ANContactSearchInfo {
	public string Filter { get; set; }
	public AFSearchField Field { get; set; } = AFSearchField.Name;
	public bool IsExpanded { get; set; } = true;
	public ANContactSearchInfo (string filter, AFSearchField field) {
		this.Filter = filter;
		this.Field = field;
	}
	public ANContactSearchInfo () : this("A*", AFSearchField.Name) {
	}
}
}
