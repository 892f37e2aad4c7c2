using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using System.Data;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.Time;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using System.Globalization;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// The AF Dashboard utility functions.
	/// </summary>
	public static partial class AFOperations
	{
		/// <summary>
		/// Create a new event frame and display its properties.
		/// </summary>
		public static AFEventFrame NewEventFrame(IWin32Window window, AFDatabase database, string name, AFElementTemplate template, AFReferenceType referenceType, AFCategory category, bool displayProperties)
		{
			if (database == null)
				return null;

			// Must pick template
			if (template == null && !GetTemplateReferenceTypeAndCategory(window, database, typeof(AFEventFrame), ref template, ref referenceType, ref category, database))
				return null;

			// Create a new event frame
			if (string.IsNullOrEmpty(name))
				name = GetTimeName(template, Resources.FMT_DefaultEventFramePrefix, Resources.FMT_DefaultEventFrameName);
			// Pending template edits are saved first, so the new event frame is built from the
			// template's current definition.
			if (template != null && template.IsDirty)
				template.ApplyChanges();
			AFEventFrame eventFrame = null;

			if (template != null)
				eventFrame = new AFEventFrame(database, name, template);
			else
				eventFrame = new AFEventFrame(database, name);

			// Display event frame properties
			if (eventFrame != null)
			{
				// Set start time
				eventFrame.SetStartTime(Math.Floor(AFTime.Now.UtcSeconds / Constants.SECONDS_IN_MINUTE) * Constants.SECONDS_IN_MINUTE); // make it even minute

				// Add the category
				if (template == null && category != null && AFHelper.GetIdentity(category) == AFIdentity.CategoryElement)
					eventFrame.Categories.Add(category);

				// Display event frame properties
				string path = eventFrame.GetPath();
				// Cancelling the properties dialog deletes the object just created, so a cancelled
				// create leaves nothing behind and returns null.
				if (displayProperties && ShowProperties(window, eventFrame, null, path, null, false, 0) == DialogResult.Cancel)
				{
					// Delete the event frame and return null
					Delete(window, eventFrame, null, false);
					eventFrame = null;
				}
			}

			// This timestamp is always updated, even after a cancel or when no object was added.
			LastOperation = DateTime.UtcNow;	// lets child forms know that an operation took place and that they should refresh themselves.
			return eventFrame;
		}
		/// <summary>
		/// Create a new event frame and display its properties.
		/// </summary>
		public static AFEventFrame NewEventFrame(IWin32Window window, AFEventFrames eventFrames, string name, AFElementTemplate template, AFReferenceType referenceType, AFCategory category, bool displayProperties)
		{
			if (eventFrames == null)
				return null;

			// Get database from the parent collection
			AFDatabase database = eventFrames.Database;
			if (database == null)
				return null;

			// Must pick template
			if (template == null)
			{
				// Use the parent event frame or the database as the parent object
				object parentObject = (eventFrames.Parent != null ? eventFrames.Parent as object : eventFrames.Database as object);
				if (!GetTemplateReferenceTypeAndCategory(window, database, typeof(AFEventFrame), ref template, ref referenceType, ref category, parentObject))
					return null;
			}

			// Create a new event frame
			if (string.IsNullOrEmpty(name))
				name = GetTimeName(template, Resources.FMT_DefaultEventFramePrefix, Resources.FMT_DefaultEventFrameName);
			if (template != null && template.IsDirty)
				template.ApplyChanges();
			AFEventFrame eventFrame = null;
			if (template != null)
			{
				// Which Add overload is used depends on both template and reference type, so a
				// null reference type never reaches the Add call.
				if (referenceType != null)
					eventFrame = eventFrames.Add(name, template, referenceType);
				else
					eventFrame = eventFrames.Add(name, template);
			}
			else
			{
				if (referenceType != null)
					eventFrame = eventFrames.Add(name, referenceType);
				else
					eventFrame = eventFrames.Add(name);
			}

			// Display event frame properties
			if (eventFrame != null)
			{
				// Set start time
				eventFrame.SetStartTime(Math.Floor(AFTime.Now.UtcSeconds / Constants.SECONDS_IN_MINUTE) * Constants.SECONDS_IN_MINUTE); // make it even minute

				// Add the category
				if (template == null && category != null && AFHelper.GetIdentity(category) == AFIdentity.CategoryElement)
					eventFrame.Categories.Add(category);

				// Display event frame properties
				string path = eventFrame.GetPath();
				if (displayProperties && ShowProperties(window, eventFrame, null, path, null, false, 0) == DialogResult.Cancel)
				{
					// Delete the event frame and return null
					Delete(window, eventFrame, null, false);
					eventFrame = null;
				}
			}

			LastOperation = DateTime.UtcNow;	// lets child forms know that an operation took place and that they should refresh themselves.
			return eventFrame;
		}
		/// <summary>
		/// Create a new event frame and display its properties.
		/// </summary>
		public static AFEventFrame NewEventFrame(IWin32Window window, AFEventFrame eventFrame, string name, AFElementTemplate template, AFReferenceType referenceType, AFCategory category, bool displayProperties)
		{
			if (eventFrame == null)
				return null;

			// Get database from the event frame
			AFDatabase database = eventFrame.Database;
			if (database == null)
				return null;

			// Must pick template
			if (template == null && !GetTemplateReferenceTypeAndCategory(window, database, typeof(AFEventFrame), ref template, ref referenceType, ref category, eventFrame))
				return null;

			// Create a new event frame
			if (string.IsNullOrEmpty(name))
				name = GetTimeName(template, Resources.FMT_DefaultEventFramePrefix, Resources.FMT_DefaultEventFrameName);
			if (template != null && template.IsDirty)
				template.ApplyChanges();
			AFEventFrame subEventFrame = null;
			if (template != null)
			{
				if (referenceType != null)
					subEventFrame = eventFrame.EventFrames.Add(name, template, referenceType);
				else
					subEventFrame = eventFrame.EventFrames.Add(name, template);
			}
			else
			{
				if (referenceType != null)
					subEventFrame = eventFrame.EventFrames.Add(name, referenceType);
				else
					subEventFrame = eventFrame.EventFrames.Add(name);
			}

			// Display event frame properties
			if (subEventFrame != null)
			{
				// Set start time
				if (eventFrame != null)
					subEventFrame.SetStartTime(eventFrame.StartTime);
				else
					subEventFrame.SetStartTime(Math.Floor(AFTime.Now.UtcSeconds / Constants.SECONDS_IN_MINUTE) * Constants.SECONDS_IN_MINUTE); // make it even minute

				// Add the category
				if (template == null && category != null && AFHelper.GetIdentity(category) == AFIdentity.CategoryElement)
					subEventFrame.Categories.Add(category);

				// Display event frame properties
				string path = subEventFrame.GetPath();
				if (displayProperties && ShowProperties(window, subEventFrame, null, path, null, false, 0) == DialogResult.Cancel)
				{
					// Delete the event frame and return null
					Delete(window, subEventFrame, null, false);
					subEventFrame = null;
				}
			}

			LastOperation = DateTime.UtcNow;	// lets child forms know that an operation took place and that they should refresh themselves.
			return subEventFrame;
		}
		/// <summary>
		/// Create a new event frame and display its properties.
		/// </summary>
		public static AFEventFrame NewEventFrame(IWin32Window window, AFElement element, string name, AFElementTemplate template, AFReferenceType referenceType, AFCategory category, bool displayProperties)
		{
			if (element == null)
				return null;

			// Get database from the element
			AFDatabase database = element.Database;
			if (database == null)
				return null;

			// Must pick template
			if (template == null && !GetTemplateReferenceTypeAndCategory(window, database, typeof(AFEventFrame), ref template, ref referenceType, ref category, element))
				return null;

			// Create a new event frame
			if (string.IsNullOrEmpty(name))
				name = GetTimeName(template, Resources.FMT_DefaultEventFramePrefix, Resources.FMT_DefaultEventFrameName);
			if (template != null && template.IsDirty)
				template.ApplyChanges();
			AFEventFrame eventFrame = null;
			if (template != null)
				eventFrame = new AFEventFrame(database, name, template);
			else
				eventFrame = new AFEventFrame(database, name, template);

			// Display event frame properties
			if (eventFrame != null)
			{
				// The element is added as a referenced element, with or without a reference type.
				eventFrame.ReferencedElements.Add(element);

				// Set start time
				eventFrame.SetStartTime(Math.Floor(AFTime.Now.UtcSeconds / Constants.SECONDS_IN_MINUTE) * Constants.SECONDS_IN_MINUTE); // make it even minute

				// Add the category
				if (template == null && category != null && AFHelper.GetIdentity(category) == AFIdentity.CategoryElement)
					eventFrame.Categories.Add(category);

				// Display event frame properties
				string path = eventFrame.GetPath();
				if (displayProperties && ShowProperties(window, eventFrame, null, path, null, false, 0) == DialogResult.Cancel)
				{
					// Delete the event frame and return null
					Delete(window, eventFrame, null, false);
					eventFrame = null;
				}
			}

			LastOperation = DateTime.UtcNow;	// lets child forms know that an operation took place and that they should refresh themselves.
			return eventFrame;
		}
		/// <summary>
		/// Displays a Choose Element Template dialog and gets the selected element template, reference type and Category.
		/// </summary>
		private static bool GetTemplateReferenceTypeAndCategory(IWin32Window window, AFDatabase database, Type type, ref AFElementTemplate template, ref AFReferenceType referenceType, ref AFCategory category, object parentOrParenName)
		{
			ChooseElementTemplateAdvancedDialog dlg = null;
			try
			{
				// Set the default item if current is null
				if (template == null)
					template = DefaultEventFrameElementTemplate;

				// Display template dialog as modal dialog - get the element template
				dlg = new ChooseElementTemplateAdvancedDialog(database, template, type, referenceType, category, parentOrParenName);
				if (dlg.ShowDialog() == DialogResult.Cancel)
					return false;

				// Update template
				template = dlg.ElementTemplate;
				referenceType = dlg.ReferenceType;
				DefaultEventFrameElementTemplate = template;
				return true;
			}
			finally
			{
				// The finally block disposes the dialog on every path, including the early return
				// on Cancel.
				if (dlg != null)
				{
					dlg.Dispose();
					dlg = null;
				}
			}
		}
		/// <summary>
		/// Retrieves the name (with time used as a wild card) based on the specified template and default name.
		/// </summary>
		private static string GetTimeName(AFElementTemplate template, string defaultPrefix, string defaultName)
		{
			// Builds a dated default name. A null template uses the default prefix, otherwise the
			// name comes from the template's name. The date is the local date in yyyyMMdd form.
			string name = string.Empty;

			if (template == null)
			{
				// Use the default name
				name = string.Format(CultureInfo.CurrentCulture, NonTranslatable.FMT_DefaultTimeName, defaultPrefix, DateTime.Now.ToString("yyyyMMdd", CultureInfo.CurrentCulture));
			}
			else
			{
				// A template with a naming pattern returns "*" instead of a dated name, so the
				// naming comes from the template's pattern.
				if (!string.IsNullOrEmpty(template.NamingPattern))
					return "*";

				// Get the template name
				if (template.Name.IndexOf(Resources.FMT_DefaultTemplateName, StringComparison.CurrentCulture) == 0)
					name = template.Name.Replace(Resources.FMT_DefaultTemplateName, defaultName);
				else
					name = template.Name.Replace(Resources.FMT_DefaultTemplateName, string.Empty);
				// A name that ends in a digit gets an underscore before the date, so the date does
				// not run into the template's trailing number. If the replacements leave the name
				// empty, this index is out of range and throws.
				if (char.IsDigit(name[name.Length - 1]))	// ends with digit
					name += NonTranslatable.FMT_DefaultUnderscore;

				// Add time
				name = string.Format(CultureInfo.CurrentCulture, NonTranslatable.FMT_DefaultTimeName, name, DateTime.Now.ToString("yyyyMMdd", CultureInfo.CurrentCulture));
			}

			return name;
		}
		/// <summary>
		/// Create a new layer and display its properties.
		/// </summary>
		public static AFLayer NewLayer(IWin32Window window, AFLayers layers, string name, bool displayProperties)
		{
			// A null collection returns null without touching the last-operation timestamp.
			if (layers == null)
				return null;

			// Create a new layer
			if (string.IsNullOrEmpty(name))	// get a new name
				name = GetWildCardName(Resources.FMT_DefaultLayerName);
			// An empty name becomes a wildcard default name, which the collection is expected to
			// resolve when it adds the layer.
			AFLayer newLayer = layers.Add(name);

			// Display layer properties
			if (displayProperties && ShowProperties(window, newLayer, null, null, null, false, 0) == DialogResult.Cancel)
			{
				// Delete the layer and return null
				Delete(window, newLayer, layers, false);
				newLayer = null;
			}

			LastOperation = DateTime.UtcNow;	// lets child forms know that an operation took place and that they should refresh themselves.
			return newLayer;
		}
		/// <summary>
		/// Create a new model of the specified element template and display its properties.
		/// </summary>
		public static AFModel NewModel(IWin32Window window, AFElements elements, string name, AFElementTemplate template, AFReferenceType referenceType, AFCategory category, bool displayProperties)
		{
			return NewModel(window, elements, name, template, referenceType, category, displayProperties, true);
		}
		/// <summary>
		/// Create a new model of the specified element template and display its properties.
		/// The pbool bChooseTemplate indicates if this method should display the Choose Element Template Dialog Box.
		/// This is needed for the case of drag and drop from an element templates list into a elements middle pane/list so that
		/// the Choose Element Template shouldn't be shown.
		/// </summary>
		public static AFModel NewModel(IWin32Window window, AFElements elements, string name, AFElementTemplate template, AFReferenceType referenceType, AFCategory category, bool displayProperties, bool bChooseTemplate)
		{
			if (elements == null)
				return null;

			// Must pick template
			if (bChooseTemplate)
			{
				// The chooser is shown when either the template or the reference type is missing.
				// Passing false skips the chooser entirely, so a null template and reference type
				// then flow through to creation.
				if (template == null || referenceType == null)
				{
					object parentObject = (elements.Parent != null ? elements.Parent as object : elements.Database as object);
					if (!GetTemplateReferenceTypeAndCategory(window, elements.Database, typeof(AFModel), ref template, ref referenceType, ref category, parentObject))
						return null;
				}
			}

			// Create a new model
			if (string.IsNullOrEmpty(name))
				name = GetDefaultName(template, Resources.FMT_DefaultModelName);
			if (template != null && template.IsDirty)
				template.ApplyChanges();
			// The category is applied before the model is added to the collection, and only when
			// there is no template.
			AFModel model = new AFModel(name, template);

			// Add the category
			if (model != null && template == null && category != null && AFHelper.GetIdentity(category) == AFIdentity.CategoryElement)
				model.Categories.Add(category);	// Add the element templates category
			// Add the new model to the parent collection/element
			elements.Add(model, referenceType);

			// Display model properties
			string path = model.GetPath();
			if (displayProperties && ShowProperties(window, model, null, path, null, false, 0) == DialogResult.Cancel)
			{
				// Delete the model and return null
				Delete(window, model, elements, false);
				model = null;
			}
			else if (elements.Parent is AFElement)
				ApplyChanges(elements.Parent);

			LastOperation = DateTime.UtcNow;	// lets child forms know that an operation took place and that they should refresh themselves.

			return model;
		}
		/// <summary>
		/// Retrieves the default name based on the specified template and default name.
		/// </summary>
		private static string GetDefaultName(AFElementTemplate template, string defaultName)
		{
			return GetDefaultName(template, defaultName, false);
		}
		/// <summary>
		/// Retrieves the default name based on the specified template and default name.
		/// </summary>
		private static string GetDefaultName(AFElementTemplate template, string defaultName, bool isDerivedTemplate)
		{
			string name = string.Empty;

			if (template == null)
			{
				// Use the default name
				name = GetWildCardName(defaultName);
			}
			else
			{
				// Determine of the template has a naming pattern
				if (!isDerivedTemplate && !string.IsNullOrEmpty(template.NamingPattern))
					return "*";

				// Get the template name
				if (template.Name.IndexOf(Resources.FMT_DefaultTemplateName, StringComparison.CurrentCulture) == 0)
					name = template.Name.Replace(Resources.FMT_DefaultTemplateName, defaultName);
				else
					name = template.Name.Replace(Resources.FMT_DefaultTemplateName, string.Empty);
				if (isDerivedTemplate)
					name += Resources.FMT_DefaultDerivedName;

				// Notification templates always take the no-number wildcard ending, whatever the
				// last character is, so this check must stay ahead of the digit test.
				if (template is AFNotificationTemplate)
				{
					name += NonTranslatable.FMT_WildcardNoNumberEnding;
				}
				else if (char.IsDigit(name[name.Length - 1])) // ends with digit
				{
					name += NonTranslatable.FMT_DefaultTemplateEndingWithDigit;
				}
				else
				{
					name += NonTranslatable.FMT_DefaultTemplateEnding;
				}

			}
			return name;
		}
		/// <summary>
		/// This overload for analysis templates never checks a naming pattern. Its fallback ending
		/// is the no-number wildcard, not the plain template ending.
		/// </summary>
		private static string GetDefaultName(AFAnalysisTemplate template, string defaultName)
		{
			string name = string.Empty;

			if (template == null)
			{
				// Use the default name
				name = GetWildCardName(defaultName);
			}
			else
			{
				// Get the template name
				if (template.Name.IndexOf(Resources.FMT_DefaultTemplateName, StringComparison.CurrentCulture) == 0)
					name = template.Name.Replace(Resources.FMT_DefaultTemplateName, defaultName);
				else
					name = template.Name.Replace(Resources.FMT_DefaultTemplateName, string.Empty);
				// An empty name after the replacements makes this index throw, as in the other
				// name builders.
				if (char.IsDigit(name[name.Length - 1]))	// ends with digit
				{
					name += NonTranslatable.FMT_DefaultTemplateEndingWithDigit;
				}
				else
				{
					name += NonTranslatable.FMT_WildcardNoNumberEnding;
				}
			}
			return name;
		}
		/// <summary>
		/// Create a new analysis template and display its properties.
		/// </summary>
		public static AFAnalysisTemplate NewAnalysisTemplate(IWin32Window window, AFAnalysisTemplates templatesColl, string name, object affilter, bool displayProperties)
		{
			return InternalNewAnalysisTemplate(window, templatesColl, name, affilter, displayProperties);
		}

		public static AFAnalysisTemplate NewAnalysisTemplate(IWin32Window window, AFAnalysisTemplates templatesColl, string name, bool displayProperties)
		{
			return InternalNewAnalysisTemplate(window, templatesColl, name, null, displayProperties);
		}

		private static AFAnalysisTemplate InternalNewAnalysisTemplate(IWin32Window window, AFAnalysisTemplates templatesColl, string name, object affilter, bool displayProperties)
		{
			if (templatesColl == null)
				return null;

			// Create a new analysis template
			if (string.IsNullOrEmpty(name))
				name = GetWildCardName(Resources.FMT_DefaultAnalysisTemplateName);
			AFAnalysisTemplate template = templatesColl.Add(name);

			// Add Analysis categories
			if (AFValid(template))
			{
				// Only an AFCategory filter adds a category. Any other filter object is ignored.
				if (affilter != null && affilter is AFCategory)
				{
					AFCategory cat = affilter as AFCategory;
					if (cat != null)
						template.Categories.Add(cat);
				}
				// The template is saved before the properties dialog opens, so a cancel deletes an
				// object that has already been committed.
				template.ApplyChanges();
				// Display analysis template properties
				if (displayProperties && ShowProperties(window, template, null, null, null, false, 0) == DialogResult.Cancel)
				{
					// Delete the analysis template and return null
					Delete(window, template, templatesColl, false);
					template = null;
				}
			}

			LastOperation = DateTime.UtcNow;	// lets child forms know that an operation took place and that they should refresh themselves.
			return template;
		}
		/// <summary>
		/// Returns a wild card name based on the specified name.
		/// </summary>
		private static string GetWildCardName(string defaultName)
		{
			return string.Format(CultureInfo.CurrentCulture, NonTranslatable.FMT_WildcardName, defaultName);
		}
		
		/// <summary>
		/// Create a new analysis and display its properties.
		/// </summary>
		public static AFAnalysis NewAnalysis(IWin32Window window, AFDatabase database, AFObject target, string name, AFAnalysisTemplate template, AFCategory category, bool displayProperties, bool bChooseTemplate, bool modelAnalysisRulesOnly)
		{
			if (database == null)
				return null;

			// Must pick template
			if (bChooseTemplate && template == null)
			{
				ChooseAnalysisTemplateDialog dlg = null;
				try
				{
					// Set the default item if current is null
					if (template == null)
						template = DefaultAnalysisTemplate;

					// Display template dialog as modal dialog - get the analysis template
					dlg = new ChooseAnalysisTemplateDialog(database, template, category, database);
					// This flag restricts the analysis templates the dialog offers.
					dlg.ModelAnalysisRulesOnly = modelAnalysisRulesOnly;
					if (dlg.ShowDialog() == DialogResult.Cancel)
						return null;

					// Update template
					template = dlg.AnalysisTemplate;
					// The chosen template is remembered as the default for the next analysis that
					// is created.
					DefaultAnalysisTemplate = template;
				}
				finally
				{
					if (dlg != null)
						dlg.Dispose();
				}
			}

			// Create a new analysis
			if (string.IsNullOrEmpty(name))
				name = GetDefaultName(template, Resources.FMT_DefaultAnalysisName);
			if (template != null && template.IsDirty)
				template.ApplyChanges();

			AFAnalysis analysis = null;
			if (template != null)
				analysis = new AFAnalysis(database, name, template);
			else
				analysis = new AFAnalysis(database, name);

			// Add the analysis category
			if (analysis != null && template == null && category != null && AFHelper.GetIdentity(category) == AFIdentity.CategoryAnalysis)
				analysis.Categories.Add(category);
			if (analysis != null)
				analysis.Target = target;

			// Display analysis properties
			if (analysis != null && analysis.Target is AFModel)
				ApplyChanges(analysis.Target);
			if (displayProperties && ShowProperties(window, analysis, analysis.Target, null, null, false, 0) == DialogResult.Cancel)
			{
				// Delete the analysis and return null
				Delete(window, analysis, database, false);
				analysis = null;
			}

			LastOperation = DateTime.UtcNow;	// lets child forms know that an operation took place and that they should refresh themselves.

			return analysis;
		}

		/// <summary>
		/// Create a new notification and display its properties.
		/// </summary>
		public static AFNotification NewNotification(IWin32Window window, AFDatabase database, AFBaseElement target, string name, AFNotificationTemplate template, AFCategory category, bool displayProperties)
		{
			if (database == null)
				return null;

			// Set default fields
			if (string.IsNullOrEmpty(name))
				name = GetDefaultName(template, Resources.FMT_DefaultNotificationName);
			if (template != null && template.IsDirty)
				template.ApplyChanges();

			AFNotification notification = null;
			// With a template, the target is passed to the constructor. Without one, the target is
			// only passed on to the generated analysis and the properties dialog.
			if (template != null)
				notification = new AFNotification(database, name, template, target);
			else
				notification = new AFNotification(database, name);

			// Add Notification categories
			if (notification != null && template == null && category != null && AFHelper.GetIdentity(category) == AFIdentity.NotificationCategory)
				notification.Categories.Add(category);

			// Create unique analysis "<NotificationID>_Analysis"
			if (notification != null && template == null)
			{
				// The invariant culture keeps the ID formatting independent of the user's locale.
				string analysisName = string.Format(CultureInfo.InvariantCulture, "{0}_Analysis", notification.ID);
				// The analysis is created with no dialog, no template chooser and no category, and
				// it shares the notification's target.
				AFAnalysis analysis = NewAnalysis(window, database, target, analysisName, null, null, false, false, false);

				// Get the default Analysis Rule plug-in
				AFPlugIn analysisRulePlugIn = database.PISystem.AnalysisRulePlugIns[new Guid("737DAFE3-788F-401f-9E2A-67E03932B521")];
				// The time rule is only looked up and set when the analysis rule plug-in exists,
				// so a time rule is never set on its own.
				if (analysisRulePlugIn != null)
				{
					// Set the analysis rule plug-in
					analysis.AnalysisRulePlugIn = analysisRulePlugIn;

					// Get the Periodic Time Rule plug-in
					AFPlugIn timeRulePlugIn = database.PISystem.TimeRulePlugIns[new Guid("D655F414-9655-4ad6-A615-182FA38200C1")];
					if (timeRulePlugIn != null)
					{
						// Set the analysis time rule
						analysis.TimeRulePlugIn = timeRulePlugIn;
					}
				}
				// The analysis is attached whether or not the plug-ins were found.
				notification.Analysis = analysis;
			}

			// Display notification properties
			if (displayProperties && ShowProperties(window, notification, target, null, null, false, 0) == DialogResult.Cancel)
			{
				// Delete the notification and return null
				Delete(window, notification, database, false);
				notification = null;
			}

			LastOperation = DateTime.UtcNow;	// lets child forms know that an operation took place and that they should refresh themselves.

			return notification;
		}
		/// <summary>
		/// Create a new port and display its properties.
		/// </summary>
		public static AFPort NewPort(IWin32Window window, AFPorts ports, string name, bool displayProperties)
		{
			if (ports == null)
				return null;

			// Create a new port
			if (string.IsNullOrEmpty(name))	// get a new name
				name = GetWildCardName(Resources.FMT_DefaultPortName);
			// An empty name becomes a wildcard default name, as for layers.
			AFPort newPort = ports.Add(name);

			// Display port properties
			if (displayProperties && ShowProperties(window, newPort, null, null, null, false, 0) == DialogResult.Cancel)
			{
				// Delete the port and return null
				Delete(window, newPort, ports, false);
				newPort = null;
			}

			LastOperation = DateTime.UtcNow;	// lets child forms know that an operation took place and that they should refresh themselves.
			return newPort;
		}

		/// <summary>
		/// Display the event frame picker and return the selected event frame (null if none).
		/// </summary>
		public static AFEventFrame PickEventFrame(IWin32Window window, AFNamedCollectionList<AFEventFrame> eventFrames)
		{
			return null; // Currently unsupported
		}
		/// <summary>
		/// Display the element picker and return the selected element (null if none).
		/// </summary>
		public static AFElement PickElement(IWin32Window window, AFNamedCollectionList<AFElement> elements)
		{
			// Call method that supports message string
			return PickElement(window, elements, null);
		}
		/// <summary>
		/// Display the element picker and return the selected element (null if none).
		/// Can optionally display a message string in the dialog.
		/// </summary>
		public static AFElement PickElement(IWin32Window window, AFNamedCollectionList<AFElement> elements, string message)
		{
			// Check args
			if (!AFValid(elements))
				return null;

			// Display element picker
			AFElementChooser dlg = null;
			try
			{
				dlg = new AFElementChooser(elements, message);
				// Only OK returns a selection. Any other result, or an exception, returns null
				// after the error is shown.
				if (dlg.ShowDialog(window) == DialogResult.OK)
					return dlg.AFElement;
			}
			catch (Exception ex)
			{	// exception
				DrawingHelper.DisplayErrorMessage(window, Resources.TITLE_PickElement, null, ex);
			}
			finally
			{
				if (dlg != null)
				{
					dlg.Dispose();
					dlg = null;
				}
			}

			return null;
		}
		/// <summary>
		/// Applies changes for the specified AF object.
		/// If the object has changes, displays a modal dialog listing the changes and whether or not to apply and/or refresh them.
		/// Returns true if the dialog was cancelled.
		/// </summary>
		public static bool ApplyChangesCancel(IWin32Window window, object afObject, ref AFApplyChangesResult applyResult)
		{
			// Check args
			if (afObject == null)
				return false;

			// Detect dirty flag
			if (!AFHelper.IsDirty(afObject))
				return false;

			// Set applied flag to returned result
			bool applyCancel = false;

			// Display changes dialog
			applyResult = ApplyChangesToObject(window, afObject);
			// Only ApplyChanges commits the changes. Any other result returns false and leaves the
			// changes as they are.
			if (applyResult == AFApplyChangesResult.ApplyChanges)
			{
				// Apply changes
				ApplyChanges(afObject);
			}
			else if (applyResult == AFApplyChangesResult.CancelRefresh)
			{
				// Dialog was cancelled, return flag
				applyCancel = true;
			}
			return applyCancel;
		}
		/// <summary>
		/// Display a time span dialog box.
		/// Returns true if successful.
		/// </summary>
		public static bool DisplayTimeSpanDialog(IWin32Window window, ref TimeSpan span)
		{
			TimeSpanDialog dlg = null;
			try
			{
				// Create dialog
				dlg = new TimeSpanDialog();

				// Initialize
				dlg.TimeSpan = span;

				// Display dialog
				if (dlg.ShowDialog(window) == DialogResult.OK)
				{
					// Copy dialog results
					span = dlg.TimeSpan;

					return true;
				}
			}
			catch (Exception ex)
			{	// exception
				DrawingHelper.DisplayErrorMessage(window, null, null, ex);
			}
			finally
			{
				if (dlg != null)
				{
					dlg.Dispose();
					dlg = null;
				}
			}
			return false;
		}
		/// <summary>
		/// Displays a Apply Changes dialog for the specified AF object.
		/// Returns the result (ApplyChanges, DiscardChanges, etc.).
		/// </summary>
		public static AFApplyChangesResult ApplyChangesToObject(IWin32Window window, object afObject)
		{
			// Check args
			if (!AFValid(afObject))
				return AFApplyChangesResult.DiscardChanges;

			// Display Apply Changes Dialog Box
			AFApplyChangesResult dialogResult = AFApplyChangesResult.CancelRefresh;

			ApplyChangesDialog dlg = null;
			try
			{
				dlg = new ApplyChangesDialog();
				dlg.AFObject = afObject;
				dlg.ShowDialog(window);

				// Get the results of the apply changes dialog
				dialogResult = dlg.ApplyChangesResult;
			}
			catch (Exception ex)
			{	// exception
				DrawingHelper.DisplayErrorMessage(window, Resources.TITLE_ApplyChangesDlg, null, ex);
			}
			finally
			{
				if (dlg != null)
				{
					dlg.Dispose();
					dlg = null;
				}
			}
			return dialogResult;
		}
		/// <summary>
		/// Displays a dialog for making connection between analyses and the specified model.
		/// Returns a list of connections made between analyses and the model.
		/// </summary>
		public static List<AFConnection> MakeConnection(IWin32Window window, AFModel model)
		{
			// Check args
			if (model == null)
				return null;

			// Display dialog
			MakeConnectionDialog dlg = null;
			try
			{
				dlg = new MakeConnectionDialog(model);
				// The new connections are returned whatever the dialog result was. Null means that
				// an exception occurred or that no model was given.
				dlg.ShowDialog(window);
				return dlg.NewConnections;
			}
			catch (Exception ex)
			{	// exception
				DrawingHelper.DisplayErrorMessage(window, Resources.TITLE_MakeConnection, null, ex);
			}
			finally
			{
				if (dlg != null)
				{
					dlg.Dispose();
					dlg = null;
				}
			}
			// connection was not made
			return null;
		}
	}
}
