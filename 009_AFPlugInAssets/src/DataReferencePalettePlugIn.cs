/*
 * Shows the browsable data reference plug-ins of the current PI System as a read-only,
 * single-select list in an AF Explorer palette. The list page is built the first time
 * PaletteControl is read. UpdateControl refills it whenever the remembered PI System changes,
 * either through the Database setter while the palette is active or when the palette is selected.
 * UpdateControl does nothing until both the page and a system exist, and it swallows any
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;
using AFPlugInAssets.Properties;

namespace AFPlugInAssets
{
	[AFDisplaysType("OSIsoft.AF.AFPlugIn")]
	internal class DataReferencePalettePlugIn : AFPalettePlugIn
	{
		#region Constructors

		public DataReferencePalettePlugIn(AFExplorerPlugIn parent)
			: base(parent, @"DataReferences", Resources.TITLE_DataReferencePalette, Resources.IMAGE_dataReference, 300, Resources.LABEL_DataReferencePaletteInfo)
		{
		}

		#endregion

		#region Base Members

		public override AFDatabase Database
		{
			// Only the database's PI System is kept, so switching between two databases on the
			// same system does not refill the list. While the palette is inactive the value is
			// ignored, and OnSelected catches up later. A null database clears the remembered
			// system but leaves the old list shown, since UpdateControl skips a null system.
			set
			{
				if (IsActive)
				{
					PISystem newSystem = null;

					if (value != null)
						newSystem = value.PISystem;

					if (newSystem != this.system)
					{
						this.system = newSystem;
						UpdateControl();
					}
				}
			}
		}

		public override Control PaletteControl
		{
			get
			{
				if (((base.PaletteControl as AFListPage) == null))
				{
					AFListPage page = new AFListPage();
					page.Name = "dataReferencePalette";
					page.BackColor = System.Drawing.SystemColors.ControlLight;
					page.BorderStyle = BorderStyle.None;
					page.ReadOnly = true;
					page.MultiSelect = false;
					page.DisplayPathLabel = false;
					page.AFListView.BackColor = System.Drawing.SystemColors.ControlLight;
					page.AFListView.ShowNameOnly = true;
					page.AFListView.MultiSelect = false;
					page.AFListView.AllowDrop = false;
					base.PaletteControl = page;

					// Database has no getter in this class, so this reads the base class getter.
					// UpdateControl still needs this.system, so the new page stays empty until a
					// system has been remembered.
					if(Database != null)
						UpdateControl();
				}

				return base.PaletteControl;
			}
			set
			{
				base.PaletteControl = value;
			}
		}

		public override void OnSelected(object sender, EventArgs e)
		{
			if ((this.HostPlugIn != null) && (HostPlugIn.Database != null))
			{
				PISystem currentSystem = HostPlugIn.Database.PISystem;

				if (this.system != currentSystem)
				{
					this.system = currentSystem;
					UpdateControl();
				}
			}

			base.OnSelected(sender, e);
		}

		#endregion

		#region Private Members

		private void UpdateControl()
		{
			try
			{
				AFListPage page = base.PaletteControl as AFListPage;

				if ((page != null) && (system != null))
				{
					// The plug-ins are copied into a new list, so the removals below leave the
					// system's own collection unchanged.
					List<AFPlugIn> plugins = new List<AFPlugIn>(system.DataReferencePlugIns);

					// Removes non-browsable plug-ins from the local copy; the index steps back after each
					// removal so the item that shifted into slot i is not skipped.
					for (int i = 0; i < plugins.Count; i++)
					{
						var plugIn = plugins[i];

						if (plugIn.IsBrowsable == false)
						{
							plugins.Remove(plugIn);
							i--;
						}
					}
					
					page.SetAFCollection(plugins, null, null, null);
				}
			}
			catch (System.Exception)
			{
				//ignore
			}
		}

		#endregion

		#region Private Variables

		/// <summary>
		/// PI System last used to fill the list; a new value is compared with != to decide whether
		/// a refill is needed.
		/// </summary>
		private PISystem system;

		#endregion
	}
}
