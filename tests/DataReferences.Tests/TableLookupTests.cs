using System;
using System.Data;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Asset.DataReference;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using My_Table_Lookup;
using Xunit;

namespace DataReferences.Tests
{
    /// <summary>
    /// The Table Lookup data reference (045) and My_Table_Lookup (036) derived from it, loaded by the
    /// library for attributes configured with them, over a table created in the database.
    /// </summary>
    public sealed class TableLookupTests : StandIn
    {
        private static readonly DateTime Start = new DateTime(2024, 5, 1, 0, 0, 0, DateTimeKind.Utc);
        private readonly AFPlugIn _tableLookup;
        private readonly AFPlugIn _myLookup;
        private readonly AFDatabase _db;
        private readonly AFElement _tank;

        public TableLookupTests()
        {
            _tableLookup = Register(typeof(TableLookupDR), "Table Lookup");
            _myLookup = Register(typeof(MyTableLookup), "My_Table_Lookup");
            _db = System.Databases.Add("Plant");
            _tank = _db.Elements.Add("T-101");
            AFAttribute grade = _tank.Attributes.Add("Grade");
            grade.Type = typeof(string);
            grade.SetValue(new AFValue("B"));
        }

        private void AddTable(string name, DataTable table)
        {
            AFTable afTable = _db.Tables.Add(name);
            afTable.Table = table;
        }

        [Fact]
        public void ValueLookedUpInTheTableByAnotherAttribute()
        {
            var rates = new DataTable("Rates");
            rates.Columns.Add("Grade", typeof(string));
            rates.Columns.Add("Price", typeof(double));
            rates.Rows.Add("A", 1.25);
            rates.Rows.Add("B", 2.5);
            AddTable("Rates", rates);

            AFAttribute price = Configure(_tank, "Price", _tableLookup, "SELECT Price FROM Rates WHERE Grade = @Grade");
            Assert.Equal(typeof(TableLookupDR).FullName, price.DataReference.GetType().FullName);
            Assert.Equal(2.5, Convert.ToDouble(price.GetValue().Value), 6);
        }

        [Fact]
        public void DateLookedUpInTheConfiguredTimeZone()
        {
            var orders = new DataTable("Orders");
            orders.Columns.Add("Grade", typeof(string));
            orders.Columns.Add("Shipped", typeof(DateTime)).DateTimeMode = DataSetDateTime.Unspecified;
            orders.Rows.Add("B", new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Unspecified));
            AddTable("Orders", orders);

            AFAttribute shipped = _tank.Attributes.Add("Shipped");
            shipped.Type = typeof(DateTime);
            shipped.DataReferencePlugIn = _tableLookup;
            shipped.ConfigString = "SELECT Shipped FROM Orders WHERE Grade = @Grade;TZ=Asia/Tokyo";
            DateTime value = Convert.ToDateTime(shipped.GetValue().Value).ToUniversalTime();
            Assert.Equal(new DateTime(2024, 5, 1, 3, 0, 0, DateTimeKind.Utc), value);
        }

        [Fact]
        public void ConfigurationWithoutWhere_IsRefused()
        {
            AFAttribute price = _tank.Attributes.Add("Price");
            price.DataReferencePlugIn = _tableLookup;
            Assert.ThrowsAny<ArgumentException>(() => price.ConfigString = "SELECT Price FROM Rates");
        }

        [Fact]
        public void MyTableLookupInterpolatesBetweenTwoRows()
        {
            AddReadings();
            AFAttribute level = Configure(_tank, "Level", _myLookup, "SELECT Level FROM Readings WHERE Grade = @Grade ORDER BY START_DATETIME");
            Assert.Equal(typeof(MyTableLookup).FullName, level.DataReference.GetType().FullName);
            Assert.Equal(17.5, Convert.ToDouble(level.GetValue(new AFTime(Start.AddHours(3))).Value), 6);
        }

        /// <summary>Rows B at 0 h (10) and 4 h (20), and an A row at 2 h (99) that a filter on B leaves out.</summary>
        private void AddReadings()
        {
            var readings = new DataTable("Readings");
            readings.Columns.Add("START_DATETIME", typeof(DateTime));
            readings.Columns.Add("Grade", typeof(string));
            readings.Columns.Add("Level", typeof(double));
            readings.Rows.Add(Start, "B", 10.0);
            readings.Rows.Add(Start.AddHours(4), "B", 20.0);
            readings.Rows.Add(Start.AddHours(2), "A", 99.0);
            AddTable("Readings", readings);
        }

        [Fact]
        public void RecordedValueSearchesTheRequestedDirection()
        {
            AddReadings();
            AFAttribute level = Configure(_tank, "Level", _tableLookup, "SELECT Level FROM Readings WHERE Grade = @Grade;TC=START_DATETIME");
            Func<double, AFRetrievalMode, double> read = (hours, mode) => Convert.ToDouble(level.Data.RecordedValue(new AFTime(Start.AddHours(hours)), mode, null).Value);
            Assert.Equal(10.0, read(2, AFRetrievalMode.AtOrBefore));
            Assert.Equal(20.0, read(2, AFRetrievalMode.After));
            Assert.Equal(20.0, read(4, AFRetrievalMode.AtOrAfter));
        }

        [Fact]
        public void MyTableLookupInterpolatesWithinAFilterWithoutVariable()
        {
            AddReadings();
            AFAttribute level = Configure(_tank, "Level", _myLookup, "SELECT Level FROM Readings WHERE Grade = 'B' ORDER BY START_DATETIME");
            Assert.Equal(17.5, Convert.ToDouble(level.GetValue(new AFTime(Start.AddHours(3))).Value), 6);
        }

        [Fact]
        public void MyTableLookupHoldsTheLastRowPastTheTableEnd()
        {
            AddReadings();
            AFAttribute level = Configure(_tank, "Level", _myLookup, "SELECT Level FROM Readings WHERE Grade = @Grade ORDER BY START_DATETIME");
            AFValues values = level.DataReference.GetValues(null, new AFTimeRange(new AFTime(Start.AddHours(5)), new AFTime(Start.AddHours(7))), -2, null, null);
            Assert.Equal(new[] { 20.0, 20.0 }, new[] { Convert.ToDouble(values[0].Value), Convert.ToDouble(values[1].Value) });
        }
    }
}
