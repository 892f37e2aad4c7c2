/*
 * Holds a list of brushes and can refill itself with independent copies of another collection's
 * solid-colour brushes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace OSIsoft.PISymbols.Symbols
{
    public class ColorsCollection : List<Brush>
    {
        /// <summary>
        /// Clears first, so a null or empty source leaves this collection empty. Each
        /// SolidColorBrush is recreated from its Color, so later changes to the source brushes do
        /// not reach the copies. Any other brush type throws partway through, leaving the brushes
        /// copied before it in place.
        /// </summary>
        internal void DeepCopy(ColorsCollection defaultCollection)
        {
            this.Clear();

            if (defaultCollection != null && defaultCollection.Count > 0)
            {
                for (int i = 0; i < defaultCollection.Count; i++)
                {
                    SolidColorBrush brush = defaultCollection[i] as SolidColorBrush;
                    if (brush != null)
                        this.Add(new SolidColorBrush(brush.Color));
                    else
                    {
                        throw new ArgumentException("Only SolidColorBrush objects supported by the MultiState.DataStatesColors property.");
                    }
                }
            }
        }
    }
}
