/*
 * Lists the element templates of the current AF database in a read-only, single-select palette.
 * The list can be narrowed to templates for one kind of object: models, elements, transfers,
 * cases, event frames or notifications. Six flags hold that filter, and setting any one to true
 * through its property clears the other five, so the properties keep at most one on. Every real
 * change refills the list. The database comes from the Database setter while the palette is
 * active, or from the host when the palette is selected. A newly created list page is not filled
 * at once; it waits for the next UpdateControl call.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using AFPlugInAssets.Properties;

namespace AFPlugInAssets
{
	[AFDisplaysType("OSIsoft.AF.Asset.AFElementTemplate")]
	internal class ElementTemplatePalettePlugIn : AFPalettePlugIn
	{
		#region Constuctors

		public ElementTemplatePalettePlugIn(AFExplorerPlugIn parent)
			: base(parent, @"ElementTemplates", Resources.TITLE_ElementTemplatePalette, Resources.IMAGE_elementTemplate, 100, Resources.LABEL_ElementTemplatePaletteInfo)
		{
		}

		#endregion

		#region Base Members
		
		public override AFDatabase Database 
		{
			// Ignored while inactive. A null value is stored like any other, and UpdateControl
			// then skips the refill, leaving the previous templates on screen.
			set
			{
				if (IsActive)
				{
					if (database != value)
					{
						this.database = value;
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
					page.Name = "elementTemplatePalette";
					page.BackColor = System.Drawing.SystemColors.ControlLight;
					page.BorderStyle = BorderStyle.None;
					page.DisplayPathLabel = false;
					page.ReadOnly = true;
					page.AFListView.BackColor = System.Drawing.SystemColors.ControlLight;
					page.AFListView.MultiSelect = false;
					page.AFListView.ShowNameOnly = true;
					page.AFListView.AllowDrop = false;
					base.PaletteControl = page;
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
				// This local shadows the field, so the field is always reached through this.
				AFDatabase database = HostPlugIn.Database;

				if (this.database != database)
				{
					this.database = database;
					UpdateControl();
				}
			}

			base.OnSelected(sender, e);
		}

		#endregion

		#region Public Members

		/// <summary>
		/// Matches exact types only, so a subclass, an unlisted type or null leaves every flag
		/// unchanged. For example, typeof(AFCase) sets ShowCasesOnly, which clears the other five
		/// flags and refills. This method can only switch a filter on; clearing it goes through the
		/// property setters.
		/// </summary>
		public void ShowTypeOnly(System.Type type)
		{
			if(type == typeof(AFModel))
			{
				ShowModelsOnly = true;
			}
			else if(type == typeof(AFElement))
			{
				ShowElementsOnly = true;
			}
			else if(type == typeof(AFTransfer))
			{
				ShowTransfersOnly = true;
			}
			else if (type == typeof(AFCase))
			{
				ShowCasesOnly = true;
			}
			else if(type == typeof(AFEventFrame))
			{
				ShowEventFramesOnly = true;
			}
			else if(type == typeof(AFNotification))
			{
				ShowNotificationsOnly = true;
			}
		}

		/// <summary>
		/// Setting true clears the other five flags, while setting false clears only this one and
		/// leaves no filter at all. Assigning the value the flag already has does nothing, not even
		/// a refill.
		/// </summary>
		public bool ShowCasesOnly
		{
			get
			{
				return bShowCasesOnly;
			}
			set
			{
				if (value != bShowCasesOnly)
				{
					this.bShowCasesOnly = value;

					if (value)
					{
						this.bShowElementsOnly = false;
						this.bShowEventFramesOnly = false;
						this.bShowModelsOnly = false;
						this.bShowNotificationsOnly = false;
						this.bShowTransfersOnly = false;
					}

					UpdateControl();
				}
			}
		}

		/// <summary>
		/// Follows the same exclusive pattern as ShowCasesOnly.
		/// </summary>
		public bool ShowElementsOnly
		{
			get
			{
				return bShowElementsOnly;
			}
			set
			{
				if (value != bShowElementsOnly)
				{
					this.bShowElementsOnly = value;

					if (value)
					{
						this.bShowCasesOnly = false;
						this.bShowEventFramesOnly = false;
						this.bShowModelsOnly = false;
						this.bShowNotificationsOnly = false;
						this.bShowTransfersOnly = false;
					}

					UpdateControl();
				}
			}
		}

		public bool ShowModelsOnly
		{
			get
			{
				return bShowModelsOnly;
			}
			set
			{
				if (value != bShowModelsOnly)
				{
					this.bShowModelsOnly = value;

					if (value)
					{
						this.bShowCasesOnly = false;
						this.bShowEventFramesOnly = false;
						this.bShowElementsOnly = false;
						this.bShowNotificationsOnly = false;
						this.bShowTransfersOnly = false;
					}

					UpdateControl();
				}
			}
		}

		public bool ShowNotificationsOnly
		{
			get
			{
				return bShowNotificationsOnly;
			}
			set
			{
				if (value != bShowNotificationsOnly)
				{
					this.bShowNotificationsOnly = value;

					if (value)
					{
						this.bShowCasesOnly = false;
						this.bShowElementsOnly = false;
						this.bShowEventFramesOnly = false;
						this.bShowModelsOnly = false;
						this.bShowTransfersOnly = false;
					}

					UpdateControl();
				}
			}
		}

		public bool ShowEventFramesOnly
		{
			get
			{
				return bShowEventFramesOnly;
			}
			set
			{
				if (value != bShowEventFramesOnly)
				{
					this.bShowEventFramesOnly = value;

					if (value)
					{
						this.bShowCasesOnly = false;
						this.bShowElementsOnly = false;
						this.bShowModelsOnly = false;
						this.bShowNotificationsOnly = false;
						this.bShowTransfersOnly = false;
					}

					UpdateControl();
				}
			}
		}

		public bool ShowTransfersOnly
		{
			get
			{
				return bShowTransfersOnly;
			}
			set
			{
				if (value != bShowTransfersOnly)
				{
					this.bShowTransfersOnly = value;

					if (value)
					{
						this.bShowCasesOnly = false;
						this.bShowElementsOnly = false;
						this.bShowEventFramesOnly = false;
						this.bShowModelsOnly = false;
						this.bShowNotificationsOnly = false;
					}

					UpdateControl();
				}
			}
		}

		#endregion

		#region Private Members

		private void UpdateControl()
		{
			try
			{
				AFListPage page = base.PaletteControl as AFListPage;

				if ((page != null) && (database != null))
				{
					Type type = null;

					// Flags are tested in a fixed order: transfers, cases, event frames, elements,
					// models, then notifications. If more than one were set directly on the
					// fields, the first in this order would win. With no flag set, type stays
					// null.
					if (this.bShowTransfersOnly)
						type = typeof(AFTransfer);
					else if (this.bShowCasesOnly)
						type = typeof(AFCase);
					else if (this.bShowEventFramesOnly)
						type = typeof(AFEventFrame);
					else if (this.bShowElementsOnly)
						type = typeof(AFElement);
					else if (this.bShowModelsOnly)
						type = typeof(AFModel);
					else if (this.bShowNotificationsOnly)
						type = typeof(AFNotification);

					// The whole ElementTemplates collection is passed, with the chosen type as the
					// last argument; this class does not filter the templates itself.
					page.SetAFCollection(database.ElementTemplates, null, null, type);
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
		/// Database whose templates are listed; it stays null until it is set while active or
		/// picked up on selection.
		/// </summary>
		private AFDatabase database;

		/// <summary>
		/// Filter flags, kept exclusive by the property setters. All false, the default, gives
		/// UpdateControl a null type.
		/// </summary>
		private bool bShowCasesOnly = false;
		private bool bShowElementsOnly = false;
		private bool bShowEventFramesOnly = false;
		private bool bShowModelsOnly = false;
		private bool bShowNotificationsOnly = false;
		private bool bShowTransfersOnly = false;

		#endregion
	}
}
