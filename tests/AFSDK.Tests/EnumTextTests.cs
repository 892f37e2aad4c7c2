using System.ComponentModel;
using OSIsoft.AF.Notification;
using Xunit;

namespace AFSDK.Tests
{
    /// <summary>
    /// Enumerations shown in property grids through AFEnumConverter: each value shows its text and the
    /// text converts back to the same value, also for a value that a later alias shares.
    /// </summary>
    public sealed class EnumTextTests
    {
        [Fact]
        public void TextOfEachValueConvertsBack()
        {
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(AFNotifyOption));
            Assert.Equal("Event Start", converter.ConvertToString(AFNotifyOption.EventStart));
            foreach (AFNotifyOption value in new[] { AFNotifyOption.EventStart, AFNotifyOption.EventEnd, AFNotifyOption.EventStartAndEnd })
            {
                Assert.Equal(value, converter.ConvertFromString(converter.ConvertToString(value)));
            }
        }
    }
}
