/*
 * Builds and handles the ribbon drop-down menus that choose the PI Data Archive server, the AF
 * server and the AF database. Each ItemsLoading handler rebuilds its menu every time it opens. A
 * fixed first button opens a connection dialog, a separator follows when entries exist, then one
 * button per server or database holds that object in its Tag. The click handlers copy the chosen
 * name into the menu label and the lastPIServer, lastAFServer or lastDatabase field, refresh the
 * connection text, enable button groups and write the name to the registry.
 */
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Win32;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using PIAFBuilder;
using PIAFBuilder.Properties;
using System;
using System.Reflection;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace PIAFBuilder
{
    public partial class PIAFBuilderRibbon
    {
        /// <summary>
        /// Runs when the PI server menu opens, so the list matches the PIServers collection at that
        /// moment rather than at ribbon load.
        /// </summary>
        private void PIServerMenu_ItemsLoading(object sender, RibbonControlEventArgs e)
        {
            // Clearing first keeps buttons from earlier openings from piling up as duplicates.
            PIServerMenu.Items.Clear();

            RibbonButton newButton = this.Factory.CreateRibbonButton();
            newButton.Label = Properties.Resources.LABEL_PIServerConnections;
            newButton.Image = Properties.Resources.PIServer;
            newButton.Click += PIServerConnectionsBtn_Click;
            PIServerMenu.Items.Add(newButton);

            PIServers piServers = new PIServers();
            if (piServers == null)
            {
                return;
            }

            if (piServers.Count > 0)
            {
                RibbonSeparator rs = this.Factory.CreateRibbonSeparator();
                PIServerMenu.Items.Add(rs);
            }

            foreach (PIServer piServer in piServers)
            {
                // Deleted or null entries get no button, so the menu offers only servers that
                // still exist.
                if (piServer == null || piServer.IsDeleted)
                {
                    continue;
                }

                RibbonButton rb = this.Factory.CreateRibbonButton();
                if (rb == null)
                {
                    continue;
                }

                rb.Label = piServer.Name;
                // The PIServer object is kept in Tag so PIServerBtn_Click can copy it to
                // PIServerMenu.Tag, which the dialog handler later checks.
                rb.Tag = piServer;
                rb.Image = Properties.Resources.PIServer;
                rb.Click += PIServerBtn_Click;
                
                PIServerMenu.Items.Add(rb);
            }
        }

        private void PIServerBtn_Click(object sender, RibbonControlEventArgs e)
        {
            if (!(sender is RibbonButton control) || control.Tag == null)
            {
                return;
            }

            // The label comes from the Tag's ToString, which for a PIServer set in
            // PIServerMenu_ItemsLoading is its name. As in the dialog path, the menu Tag is
            // updated here, so the cancel check in PIServerConnectionsBtn_Click sees this
            // server.
            PIServerMenu.Label = control.Tag.ToString();
            PIServerMenu.Tag = control.Tag;
            // lastPIServer holds the name that UpdateConnectionText reads and that is written to
            // the registry below.
            lastPIServer = PIServerMenu.Label;
            UpdateConnectionText();

            EnableAllPIButtons(true);
            EnableAllCommonButtons(true);

            // Stores the chosen server name under the add-in's Excel registry key.
            UserSettings.SaveRegistryString(NonTranslatable.LABEL_ExcelRegKey, NonTranslatable.LABEL_PIServerRegValue, lastPIServer);
        }

        private void PIServerConnectionsBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // The wait cursor stays up while the dialog is open; the finally block restores it
            // even if the dialog throws.
            Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlWait;

            try
            {
                // The result is treated as the chosen server, with null meaning nothing was
                // chosen.
                object selected = AFOperations.ShowPIServers(null, null, false, AFHelp.FindHelpFile("PIAFBuilderUserGuide.chm"), "GUID-F6F45AE5-3D74-4A12-995D-563B7D7E657D.html");
                if (selected == null)
                {
                    // On no selection, the server last set in PIServerMenu.Tag is looked up in a
                    // fresh PIServers collection. If it is no longer there, the PI connection is
                    // cleared: the name becomes null, PI buttons are disabled while common buttons
                    // stay enabled, and null is saved.
                    if (new PIServers().Contains(PIServerMenu.Tag as PIServer) == false)
                    {
                        lastPIServer = null;
                        UpdateConnectionText();

                        EnableAllPIButtons(false);
                        EnableAllCommonButtons(true);

                        UserSettings.SaveRegistryString(NonTranslatable.LABEL_ExcelRegKey, NonTranslatable.LABEL_PIServerRegValue, lastPIServer);
                    }

                    return;
                }

                // Any result that is not a PIServer returns without touching the current
                // selection.
                PIServer ps = selected as PIServer;
                if (ps == null)
                {
                    return;
                }

                PIServerMenu.Label = ps.Name;
                PIServerMenu.Tag = ps;
                lastPIServer = PIServerMenu.Label;
                UpdateConnectionText();

                EnableAllPIButtons(true);
                EnableAllCommonButtons(true);

                UserSettings.SaveRegistryString(NonTranslatable.LABEL_ExcelRegKey, NonTranslatable.LABEL_PIServerRegValue, lastPIServer);
            }
            finally
            {
                Globals.ThisAddIn.Application.Cursor = XlMousePointer.xlDefault;
            }
        }
        /// <summary>
        /// Rebuilds the AF server menu on each opening, like the PI server menu, but keeps one
        /// PISystems collection in the pses field across openings.
        /// </summary>
        private void AFServerMenu_ItemsLoading(object sender, RibbonControlEventArgs e)
        {
            AFServerMenu.Items.Clear();

            RibbonButton newButton = this.Factory.CreateRibbonButton();
            newButton.Label = Properties.Resources.LABEL_AFServerConnections;
            newButton.Image = Properties.Resources.PIAFServer;
            newButton.Click += this.selectAFServerBtn_Click;
            AFServerMenu.Items.Add(newButton);

            // The collection is created on first use and refreshed on later openings, so systems
            // added or removed since then are reflected.
            if (pses == null)
                pses = new PISystems();
            else
                pses.Refresh();
            if (pses != null)
            {
                if (pses.Count > 0)
                {
                    RibbonSeparator rs = this.Factory.CreateRibbonSeparator();
                    AFServerMenu.Items.Add(rs);

                    pses.Sort();
                    foreach (var system in pses)
                    {
                        if (system != null && !system.IsDeleted)
                        {
                            RibbonButton rb = this.Factory.CreateRibbonButton();
                            if (rb != null)
                            {
                                rb.Label = system.Name;
                                rb.Tag = system;
                                rb.Image = Properties.Resources.PIAFServer;
                                rb.Click += this.AFServerBtn_Click;
                                AFServerMenu.Items.Add(rb);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shares SelectAFServerOrDatabase with the database menu's dialog button.
        /// </summary>
        private void selectAFServerBtn_Click(object sender, RibbonControlEventArgs e)
        {
            SelectAFServerOrDatabase();
        }

        private void AFServerBtn_Click(object sender, RibbonControlEventArgs e)
        {
            RibbonButton control = sender as RibbonButton;
            if (control == null || control.Tag == null)
            {
                return;
            }

            string newLabel = control.Tag.ToString();
            // The case-insensitive compare means choosing the current server again, e.g. "Plant"
            // when lastAFServer is "PLANT", keeps the database choice. Only a different server
            // resets the database label to the default, clears ps and db and empties lastDatabase.
            if (string.Equals(newLabel, lastAFServer, StringComparison.OrdinalIgnoreCase) == false)
            {
                AFServerMenu.Label = newLabel;
                AFDBMenu.Label = Resources.LABEL_Default;

                // Drops the cached system and database objects that belonged to the previously
                // chosen server.
                ps = null;
                db = null;

                lastAFServer = AFServerMenu.Label;
                lastDatabase = string.Empty;
                UpdateConnectionText();

                // The server name and the now empty database name are written together, so the
                // registry never pairs the new server with the old database.
                UserSettings.SaveRegistryString(NonTranslatable.LABEL_ExcelRegKey, NonTranslatable.LABEL_AFServerRegValue, lastAFServer);
                UserSettings.SaveRegistryString(NonTranslatable.LABEL_ExcelRegKey, NonTranslatable.LABEL_DatabaseRegValue, lastDatabase);
            }

            // Button groups are enabled whether or not the server changed.
            EnableAllAFButtons(true);
            EnableAllCommonButtons(true);
            EnableNotificationRuleCategories(true);
        }

        /// <summary>
        /// Lists databases only while ps is set and connected; otherwise the menu holds just the
        /// dialog button.
        /// </summary>
        private void AFDBMenu_ItemsLoading(object sender, RibbonControlEventArgs e)
        {
            AFDBMenu.Items.Clear();
            RibbonButton newButton = this.Factory.CreateRibbonButton();
            newButton.Label = Properties.Resources.LABEL_AFServerConnections;
            newButton.Image = Properties.Resources.AFDB;
            newButton.Click += this.selectAFDBBtn_Click;
            AFDBMenu.Items.Add(newButton);

            if (ps != null && ps.ConnectionInfo != null && ps.ConnectionInfo.IsConnected)
            {
                // Both the system and its Databases collection are refreshed so the list shows
                // current databases.
                ps.Refresh();
                if (ps.Databases != null)
                {
                    ps.Databases.Refresh();
                    if (ps.Databases.Count > 0)
                    {
                        RibbonSeparator rs = this.Factory.CreateRibbonSeparator();
                        AFDBMenu.Items.Add(rs);

                        // A non-public static method on AFHelper is found by the name in
                        // IsPISystemDirectoryName. If it cannot be found, each database is treated
                        // as not being a PI System directory.
                        MethodInfo isPISystemDirectoryMethodInfo = typeof(AFHelper).GetMethod(IsPISystemDirectoryName, BindingFlags.NonPublic | BindingFlags.Static);

                        foreach (var database in ps.Databases)
                        {
                            // The method is invoked with the database as its only argument, and
                            // its result is cast to bool.
                            bool isPISystemDirectory = isPISystemDirectoryMethodInfo == null ? false : (bool)isPISystemDirectoryMethodInfo.Invoke(null, new object[] { database });

                            if (database != null && !database.IsDeleted)
                            {
                                // Because && binds tighter than ||, a database is listed when it
                                // is neither the configuration database nor a PI System directory,
                                // or when the user has admin rights on it or on its PISystem. For
                                // example, the configuration database is hidden for a plain user
                                // but shown to a PISystem admin.
                                if (database != database.PISystem.Databases.ConfigurationDatabase && isPISystemDirectory == false ||
                                    database.Security.HasAdmin || database.PISystem.Security.HasAdmin)
                                {
                                    RibbonButton newDBButton = this.Factory.CreateRibbonButton();
                                    if (newDBButton != null)
                                    {
                                        newDBButton.Label = database.Name;
                                        newDBButton.Tag = database;
                                        newDBButton.Image = Properties.Resources.AFDB;
                                        newDBButton.Click += this.AFDBBtn_Click;
                                        AFDBMenu.Items.Add(newDBButton);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike AFServerBtn_Click, this always resets ps and db, even when the same database is
        /// chosen again.
        /// </summary>
        private void AFDBBtn_Click(object sender, RibbonControlEventArgs e)
        {
            RibbonButton control = sender as RibbonButton;
            if (control == null || control.Tag == null)
            {
                return;
            }

            AFDBMenu.Label = control.Tag.ToString();
            lastDatabase = AFDBMenu.Label;
            ps = null;
            db = null;

            UpdateConnectionText();

            EnableAllAFButtons(true);
            EnableAllCommonButtons(true);

            // Only the database value is saved; the server value already in the registry stays as
            // it is.
            UserSettings.SaveRegistryString(NonTranslatable.LABEL_ExcelRegKey, NonTranslatable.LABEL_DatabaseRegValue, lastDatabase);
        }

        private void selectAFDBBtn_Click(object sender, RibbonControlEventArgs e)
        {
            SelectAFServerOrDatabase();
        }

        /// <summary>
        /// The components container is disposed only on an explicit Dispose call, not during
        /// finalization; the base class then releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
