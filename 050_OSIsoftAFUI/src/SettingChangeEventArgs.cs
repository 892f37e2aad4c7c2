/*
 * Event data for a settings change, holding whatever object the raiser passes and exposing it
 * read-only as PlugIn.
 */
using System;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Security.Principal;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI;

public class SettingChangeEventArgs : EventArgs
{
	protected object mPlugIn;

	public object PlugIn => mPlugIn;

	public SettingChangeEventArgs(object plugin)
	{
		mPlugIn = plugin;
	}
}
