using System.Runtime.CompilerServices;

// The explorer plug-ins (006 + 008) use this library's internal view models and helpers.
[assembly: InternalsVisibleTo("OSIsoft.AN.Client")]
[assembly: InternalsVisibleTo("AnalyticsUI.Tests")]
