/*
 * Sets up a fixed sample database on a PI system and shows a version comparison of its elements,
 * for use by automated tests. FindDatabase looks a database up by name on the default PI system.
 * LoadDatabaseTim1 makes sure that "SampleTestDatabase" holds two elements and that each element
 * has attributes. LoadDatabaseTim2 opens a version compare dialog over that database's elements,
 * but only while Shift and Control are held down. Both loaders catch and discard every exception,
 * so a caller is never told whether the work succeeded.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OSIsoft.AF;

namespace AFExplorer
{
    /// <summary>
    /// Allows tests to access the database from the Explorer so that it's effectively modal.
    /// </summary>
    internal static class LoadTestingDatabase
    {
        /// <summary>
        /// Shows the specified database in a tree view. This is called by an automated test.
        /// </summary>
        internal static AFDatabase FindDatabase(string name)
        {
            // A null name returns null at once, before any PISystems collection is created.
            if (name == null)
            {
                return null;
            }

            AFDatabase database = null;
            // The result stays null unless a default PI system exists and has a database
            // collection to search.
            PISystems piSystems = new PISystems();

            // Make sure there's a valid connection to show
            if (piSystems != null) {
                PISystem defaultPISystem = piSystems.DefaultPISystem;
                if (defaultPISystem != null) {
                    // Find the requested database
                    if (defaultPISystem.Databases != null) {
                        database = defaultPISystem.Databases[name];
                    }
                }
            }
            return database;
        }

        /// <summary>
        /// Runs a suite of tests to make sure that loading the database still works.
        /// </summary>
        internal static void LoadDatabaseTim1(AFDatabase database)
        {
            try
            {
                // A passed database is used only to choose its PISystem. It is then replaced by
                // the "SampleTestDatabase" looked up on that system.
                PISystem piSystem = null;
                if (database != null)
                {
                    piSystem = database.PISystem;
                }
                else
                {
                    piSystem = new PISystems().DefaultPISystem;
                }
                if (piSystem != null)
                {
                    // If the lookup finds nothing, the database is created on the spot, so the
                    // rest of the method works on the same object in either case.
                    database = piSystem.Databases["SampleTestDatabase"];                    
                    // A database created here is used at once, so elements are added on the
                    // same call.
                    if (database == null) database = piSystem.Databases.Add("SampleTestDatabase");
                    if (database != null)
                    {
                        OSIsoft.AF.Asset.AFElement element = null;
                        // Two elements are built, named Element0 and Element1. The invariant
                        // culture keeps the digits in the name the same whatever the user's locale
                        // is.
                        for (int i = 0; i < 2; i++)
                        {
                            string name = "Element" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            element = database.Elements[name];
                            // After Add, the element is read back by name through the indexer and
                            // is not taken from the Add call.
                            if (element == null)
                            {                                
                                database.Elements.Add(name);
                                element = database.Elements[name];
                            }
                            
                            if (element != null)
                            {
                                string attrname = "";
                                // Attributes are added only to an element that has none. On a
                                // second run, elements that already have attributes are left as
                                // they are.
                                if (element.Attributes.Count <= 0)
                                {
                                    for (int j = 0; j < 2; j++)
                                    {
                                        attrname = "A" + j.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        // Each attribute add has its own try block, so a failure
                                        // on A0 still lets A1 be attempted.
                                        try
                                        {
                                            if (element.Attributes[attrname] == null)
                                                element.Attributes.Add(attrname);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    // The extra attribute uses the element index i. For example,
                                    // Element1 ends up with A0, A1 and A_extra_1.
                                    attrname = "A_extra_" + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    if (element.Attributes[attrname] == null)
                                        element.Attributes.Add(attrname);
                                }                                
                            }
                        }
                    }
                }
            }
            catch (System.Exception){ }
        }

        /// <summary>
        /// This tests XML export against asset version copies.
        /// </summary>
        internal static void LoadDatabaseTim2()
        {
            OSIsoft.AF.UI.AFVersionCompareDlg compare = null;
            try
            {
                // Both modifier keys must be held when this method is called. Otherwise no dialog
                // is created, and finally has nothing to dispose.
                if ((Control.ModifierKeys & Keys.Shift) != 0 && (Control.ModifierKeys & Keys.Control) != 0)
                {
                    compare = new OSIsoft.AF.UI.AFVersionCompareDlg();                    
                    // The database is resolved through FindDatabase, which always uses the default
                    // PI system.
                    AFDatabase testdb = FindDatabase("SampleTestDatabase");
                    List<OSIsoft.AF.Asset.AFVersion> originalItems = new List<OSIsoft.AF.Asset.AFVersion>();
                    if (testdb != null)
                    {
                        // Only the database's top-level Elements collection is walked, and
                        // elements whose Version is null are skipped.
                        foreach (OSIsoft.AF.Asset.IAFVersionable item in testdb.Elements)
                        {                            
                            if (item != null)
                            {
                                OSIsoft.AF.Asset.AFVersion version = item.Version;
                                if (version != null)
                                    originalItems.Add(version);
                            }
                        }                        
                        compare.SetCollection(originalItems);
                    }                                        
                    // The dialog is shown even when the database was not found. In that case
                    // SetCollection is never called. The owner is whatever form is active at that
                    // moment.
                    compare.ShowDialog(Form.ActiveForm);
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // Runs on every path, including after the exceptions discarded above, so the
                // dialog is always disposed once it has been created.
                if (compare != null)
                {
                    compare.Dispose();
                    compare = null;
                }
            }            
        }
    }
}
