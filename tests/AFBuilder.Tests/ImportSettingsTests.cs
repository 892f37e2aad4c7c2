using System;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace AFBuilder.Tests
{
    /// <summary>The add-in's import options (internal to 076), saved under a key of their own and read back as at the next start.</summary>
    public class ImportSettingsTests
    {
        private const BindingFlags Internal = BindingFlags.Instance | BindingFlags.NonPublic;

        [Fact]
        public void SavedTimeContext_IsReadBackOnLoad()
        {
            string key = "afbuilder-tests-" + Guid.NewGuid().ToString("N");
            Type type = typeof(PIAFBuilder.ThisAddIn).Assembly.GetType("PIAFBuilder.ImportSettings");
            PropertyInfo timeContext = type.GetProperty("ImportDataTimeContext", Internal);
            try
            {
                object settings = Activator.CreateInstance(type, Internal, null, new object[] { key }, null);
                timeContext.SetValue(settings, "*-1d");
                type.GetMethod("Save", Internal).Invoke(settings, null);

                object reloaded = Activator.CreateInstance(type, Internal, null, new object[] { key }, null);
                Assert.Equal("*-1d", timeContext.GetValue(reloaded));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\PISystem\AF Client\UI\" + key, false);
            }
        }
    }
}
