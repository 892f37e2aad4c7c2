// The demo's start, as the chocolate-milk demo's -GE switch: generates the downtime event frames of the
// "Heat Exchanger" elements of a database. HeatExchangerDemo [system [database]]; without them the default
// system and its default database.
global using MyContext = ChocMilkDemo.MyContext;

using System;
using OSIsoft.AF;

namespace HeatExchangerDemo
{
    internal static class Program
    {
        static void Main(string[] args)
        {
            PISystems systems = new PISystems();
            PISystem system = args.Length > 0 ? systems[args[0]] : systems.DefaultPISystem;
            AFDatabase database = system == null ? null : args.Length > 1 ? system.Databases[args[1]] : system.Databases.DefaultDatabase;
            new EventFrameGenerator().Simulate(new MyContext { sys = system, db = database, action = message => { Console.Write(message); return true; } });
        }
    }
}
