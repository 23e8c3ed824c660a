/*
 * Builds table payloads by hand with BinaryHelper and loads them into the tables. The tests check
 * that columns come back in the order they were written, that an unknown id gives null, that a
 * repeated id makes Load throw, and that a row's own Save writes bytes Load accepts. Each payload
 * starts with a row count, followed by every row's columns in load order.
 */
using System;
using Xunit;

namespace Game.Tests
{
    public class TableTests
    {
        /// <summary>
        /// Writes the row count, then the five audio columns for each id: the id, the name
        /// "clip"+id, volume 0.5, limit time 1.5 and use scene 2. AudioRows(3, 7) therefore gives
        /// two rows named clip3 and clip7.
        /// </summary>
        private static byte[] AudioRows(params int[] ids)
        {
            using (var helper = new BinaryHelper())
            {
                helper.Write(ids.Length);
                foreach (int id in ids)
                {
                    helper.Write(id);
                    helper.Write("clip" + id);
                    helper.Write(0.5f);
                    helper.Write(1.5f);
                    helper.Write(2);
                }
                return helper.GetBytes();
            }
        }

        [Fact]
        public void AudiosTableReadsRowsBackAndUnknownIdIsNull()
        {
            var table = new AudiosTable();
            table.Load(AudioRows(3, 7));

            // Id 7 comes second in the payload, so a correct result shows that rows after the
            // first are read from the right offset.
            AudiosTableData row = table.Lookup(7);
            Assert.Equal("clip7", row.Name);
            Assert.Equal(0.5f, row.Volume);
            Assert.Equal(1.5f, row.LimitTime);
            Assert.Equal(2, row.UseScene);
            Assert.Null(table.Lookup(4));
        }

        [Fact]
        public void RowSavedByIDataBaseLoadsBackTheSame()
        {
            var table = new AudiosTable();
            table.Load(AudioRows(5));
            using (var helper = new BinaryHelper())
            {
                // Save writes only the row, so the row count of 1 that Load reads first has to be
                // written by hand before it.
                helper.Write(1);
                table.Lookup(5).Save(helper);
                var copy = new AudiosTable();
                copy.Load(helper.GetBytes());
                Assert.Equal("clip5", copy.Lookup(5).Name);
                Assert.Equal(1.5f, copy.Lookup(5).LimitTime);
            }
        }

        [Fact]
        public void DuplicateIdFailsTheLoad()
        {
            // Two rows both keyed 2 are enough to make Load throw ArgumentException.
            Assert.Throws<ArgumentException>(() => new AudiosTable().Load(AudioRows(2, 2)));
        }

        [Fact]
        public void IconTableReadsItsFiveColumns()
        {
            using (var helper = new BinaryHelper())
            {
                // One row: id 9 followed by four string columns. The fourth string is the one read
                // back as IconLightName.
                helper.Write(1);
                helper.Write(9);
                foreach (string text in new[] { "atlas", "icon", "lightAtlas", "light" })
                {
                    helper.Write(text);
                }
                var table = new IconTable();
                table.Load(helper.GetBytes());
                Assert.Equal("light", table.Lookup(9).IconLightName);
                Assert.Null(table.Lookup(1));
            }
        }

        [Fact]
        public void LevelConfigTableReadsItsLayoutAndKeysByLevel()
        {
            using (var helper = new BinaryHelper())
            {
                // One row keyed by level 12. After the level come an int, an int, two floats, the
                // reward string, an int, a float and the boss buff power, then ten wave floats 1
                // to 10, so WaveTen reads 10.
                helper.Write(1);
                helper.Write(12);
                helper.Write(60);
                helper.Write(3);
                helper.Write(1.5f);
                helper.Write(2.5f);
                helper.Write("coin");
                helper.Write(4);
                helper.Write(0.25f);
                helper.Write(8);
                for (int wave = 1; wave <= 10; wave++)
                {
                    helper.Write(wave * 1f);
                }
                var table = new LevelConfigTable();
                table.Load(helper.GetBytes());
                LevelConfigData level = table.Lookup(12);
                Assert.Equal("coin", level.Reward);
                Assert.Equal(8, level.BossBuffPower);
                Assert.Equal(10f, level.WaveTen);
                Assert.Null(table.Lookup(1));
            }
        }
    }
}
