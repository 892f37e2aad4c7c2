using System.Runtime.CompilerServices;

// The notifications tests drive the e-mail channel's configuration and test-send helpers.
[assembly: InternalsVisibleTo("Notifications.Tests")]
