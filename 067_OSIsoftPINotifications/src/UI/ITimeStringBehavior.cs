/*
 * Pairs a time string with an optional DateTime value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using OSIsoft.AF.Notification;

namespace OSIsoft.PINotifications.UI
{
    interface ITimeStringBehavior
    {
        string TimeString { get; }
        DateTime? DateTime { get; }
    }
}
