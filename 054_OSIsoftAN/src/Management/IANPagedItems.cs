/*
 * A set of selectable items with a count, plus an error text and an info text, each paired with a
 * flag, all observable through property changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using OSIsoft.AN.Library;

namespace OSIsoft.AN.Management
{
    internal interface IANPagedItems : INotifyPropertyChanged
    {
        ANCountInformation ItemsCount { get; }

        IEnumerable<IANSelectable> Items { get; }

        string Error { get; }

        bool IsError { get; }

        string Info { get; }

        bool IsInfo { get; }
    }
}
