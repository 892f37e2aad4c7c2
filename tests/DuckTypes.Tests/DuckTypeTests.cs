using System;
using OSIsoft.PINotifications.DuckTypes;
using Xunit;

namespace DuckTypes.Tests
{
    public interface IGreeter
    {
        string Greet(string name);
        int Missing();
    }

    public class Greeter
    {
        public string Greet(string name) => "Hello " + name;
    }

    public class DuckTypeTests
    {
        [Fact]
        public void ProxyCallsSameNamedMemberAndDefaultsTheRest()
        {
            var duck = DuckType.Create<IGreeter>(new Greeter());
            Assert.Equal("Hello Tank", duck.Greet("Tank"));
            Assert.Equal(0, duck.Missing());
        }

        [Fact]
        public void MissingMethodCallbackSuppliesTheResult()
        {
            var callbacks = new DuckTypeCallbacks();
            callbacks.MethodNotImplemented += (s, e) => e.ReturnValue = 42;
            Assert.Equal(42, DuckType.Create<IGreeter>(new Greeter(), callbacks).Missing());
        }

        [Fact]
        public void OnlyInterfacesCanBeDuckTyped()
        {
            Assert.Throws<ArgumentException>(() => DuckType.Create<Greeter>(new Greeter()));
        }
    }
}
