using System;
using System.IO;
using System.Linq;
using Logicross.Database;
using Xunit;
using Database = Logicross.Database.Database;

namespace StandIns.Tests
{
    public enum Kind { Station, Resection }

    public class Shot : DbTableBase
    {
        [DbColumn(Column = DbColumn.Int, IsNotNull = true)]
        public int StationId { get; set; }

        [DbColumn(Column = DbColumn.Number, IsNotNull = true)]
        public Kind Kind { get; set; }

        [DbColumn(Column = DbColumn.Text, IsNotNull = true)]
        public string FileName { get; private set; } = "";

        [DbColumn(Column = DbColumn.Real, IsNotNull = true)]
        public double Angle { get; set; }

        [DbColumn(Column = DbColumn.Bool, IsNotNull = true)]
        public bool IsFlip { get; set; }

        public Shot() { }

        public Shot(int stationId, Kind kind, string fileName, double angle)
        {
            StationId = stationId;
            Kind = kind;
            FileName = fileName;
            Angle = angle;
        }
    }

    public class LogicrossDatabaseTests : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), "lx-" + Guid.NewGuid().ToString("N") + ".ntdb");

        public LogicrossDatabaseTests()
        {
            Database.Open(_file);
        }

        public void Dispose()
        {
            Database.Dispose();
            File.Delete(_file);
        }

        [Fact]
        public void RowsGoThroughTheFileAndAreFoundUpdatedAndDeletedBySelector()
        {
            var a = new Shot(1, Kind.Station, "a.JPG", 0.5);
            Database.Insert(a);
            Database.Insert(new[] { new Shot(1, Kind.Resection, "b'; DROP TABLE Shot; --", 1.5), new Shot(2, Kind.Resection, "c.JPG", 2.5) });
            Assert.Equal(1, a.Id);

            var ws = WhereSelector.Gen("StationId", 1, Comparison.Equal).And("Kind", Kind.Resection);
            var found = Database.Select<Shot>(ws).Single();
            Assert.Equal(("b'; DROP TABLE Shot; --", 1.5, 2), (found.FileName, found.Angle, found.Id));
            Assert.Equal(2, Database.Count<Shot>(WhereSelector.Gen("Angle", 1.0, Comparison.Greater)));

            found.IsFlip = true;
            Assert.True(Database.Update(found));
            Assert.True(Database.SelectFirst<Shot>(WhereSelector.Gen("Id", 2)).IsFlip);
            Assert.False(Database.Update(new Shot { Id = 99 }));

            Assert.True(Database.Delete(a));
            Assert.Equal(new[] { 2, 3 }, Database.Select<Shot>().Select(x => x.Id));
            Database.DropAll();
            Assert.Equal(0, Database.Count<Shot>());
        }
    }
}
