/*
 * An item-type change event carrying PropertyChangedEventArgs, plus a method to raise it.
 */
using System;
using System.ComponentModel;

namespace OSIsoft.AN.Management
{
    internal interface IANSearchItemTypeChanged
    {
        event EventHandler<PropertyChangedEventArgs> ItemTypeChanged;

        void RaiseItemTypeChanged();
    }
}
