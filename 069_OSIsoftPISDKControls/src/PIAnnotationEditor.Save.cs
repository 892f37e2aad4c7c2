/*
 * Saves the annotations of the value shown. The edits from the grid or the text box go into the
 * annotation objects, and those annotations are written to the archive with the value when the
 * editor writes there. The dirty state is cleared and listeners are told the kind of change only
 * after the write succeeds.
 */
using System;
using System.Data;
using PISDK;
using PISDKCommon;

namespace OSIsoft.PISDK.Controls
{
	public partial class PIAnnotationEditor
	{
		/// <summary>
		/// Takes the edits of the grid (or the text of an old-style annotation) into the
		/// annotations, writes them with the value to the archive when UpdateArchValue is set
		/// (ReplaceValue where the server takes it, else UpdateValues), and tells the listeners.
		/// </summary>
		private void saveChanges()
		{
			if(readOnly || piValue == null)
				return;
			// Commits a cell still being edited so the loop below reads its value.
			annotList.EndEdit();
			// Taken before any change, so the event below can tell a new annotation from an edit.
			bool hadAnnotations = Annotations != null;
			object annotations;
			if(isOldStyle)
			{
				// An empty text stores no annotation (null).
				oldAnnotations = annotText.Text.Length == 0 ? null : (object)annotText.Text;
				annotations = oldAnnotations;
			}
			else
			{
				foreach(DataRow dRow in dTable.Rows)
				{
					PIAnnotation annotation = dRow["PIObj"] as PIAnnotation;
					if(annotation == null)
						continue;
					annotation.Description = dRow["Description"].ToString();
					// File annotations keep their value; only the description is taken from the
					// row.
					if(!(bool)dRow["IsFile"])
						annotation.Value = dRow["Value"];
				}
				if(deletedAnnotations != null && piAnnotations != null)
				{
					foreach(object deleted in deletedAnnotations)
					{
						try { piAnnotations.Remove(deleted); }
						catch(Exception) {}
					}
				}
				RemoveEmptyAnnotations();
				annotations = piAnnotations;
			}

			if(updateArchValue && piPoint != null)
			{
				NamedValues attributes = new NamedValuesClass();
				// With no annotations left, an empty string is written under the Annotations
				// attribute.
				object stored = annotations ?? "";
				attributes.Add("Annotations", ref stored);
				if(useReplacevalue || overrideUpdValue)
				{
					PIValue newValue = new PIValueClass();
					newValue.TimeStamp = piValue.TimeStamp;
					newValue.Value = piValue.Value;
					newValue.ValueAttributes = attributes;
					((IPIData2)piPoint.Data).ReplaceValue(newValue, piValue, null);
				}
				else
				{
					PIValues values = new PIValuesClass();
					values.ReadOnly = false;
					values.Add(piValue.TimeStamp, piValue.Value, attributes);
					PIErrors errors = piPoint.Data.UpdateValues(values, mergeConstants, null);
					// Only the first error (index 1) is thrown, and the state reset below is then
					// skipped, leaving the editor dirty.
					if(errors != null && errors.Count > 0)
						throw new Exception(errors[1].Description);
				}
			}

			isTableDirty = false;
			dataChanged = true;
			if(addedAnnotations != null)
				addedAnnotations.Clear();
			if(deletedAnnotations != null)
				deletedAnnotations.Clear();
			AddValueToCache(piValue);
			setButtonsAndMenus(annotList.CurrentRow == null ? -1 : annotList.CurrentRow.Index);

			if(annotationChanged != null)
			{
				AnnotationChangedEventArgs args = new AnnotationChangedEventArgs();
				args.piValue = piValue;
				bool hasAnnotations = isOldStyle ? annotations != null : (piAnnotations != null && piAnnotations.Count > 0);
				// For example, no annotations before and two now gives CreateNew; some before and
				// none now gives DeleteAll.
				args.changeAction = !hasAnnotations ? ChangeAction.DeleteAll : (hadAnnotations ? ChangeAction.EditExisting : ChangeAction.CreateNew);
				annotationChanged(this, args);
			}
		}
	}
}
