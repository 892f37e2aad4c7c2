namespace OSIsoft.PINotifications.UI
{
	using System.Windows.Automation.Peers;
	using System.Windows.Controls;

	/// <summary>
	/// This <see cref="AutomationPeer"/> exposes a <see cref="TextBlock"/> found in a control template as a control element.
	/// </summary>
	public class ControlTemplateTextBlockAutomationPeer : TextBlockAutomationPeer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ControlTemplateTextBlockAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		public ControlTemplateTextBlockAutomationPeer(TextBlock owner) : base(owner)
		{
		}

		/// <summary>
		/// Indicates if this Automation Peer is a control
		/// </summary>
		/// <returns>Always returns true</returns>
		protected override bool IsControlElementCore()
		{
			// Returning true makes the TextBlock appear in the control view of the automation
			// tree, which would otherwise skip text inside a control template.
			return true;
		}
	}
}
