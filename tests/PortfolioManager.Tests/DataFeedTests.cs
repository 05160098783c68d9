using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace PortfolioManager.Tests
{
    /// <summary>
    /// The data feeds: the local end-of-day files (MetaStock layout: Microsoft Binary Format singles,
    /// dates packed as numbers) read through the program's own readers.
    /// </summary>
    public class DataFeedTests : IDisposable
    {
        private readonly string directory = Path.Combine(Path.GetTempPath(), "feed-tests-" + Guid.NewGuid().ToString("N"));

        public DataFeedTests()
        {
            Directory.CreateDirectory(directory);
        }

        public void Dispose()
        {
            Directory.Delete(directory, true);
        }

        /// <summary>
        /// An IEEE single as a Microsoft Binary Format single: the exponent moves to the last byte
        /// (biased by two more), the sign to the top bit of the third.
        /// </summary>
        private static byte[] Mbf(float value)
        {
            byte[] ieee = BitConverter.GetBytes(value);
            if (value == 0f)
            {
                return new byte[4];
            }
            int exponent = ((ieee[3] & 0x7F) << 1) | (ieee[2] >> 7);
            return new[] { ieee[0], ieee[1], (byte)((ieee[3] & 0x80) | (ieee[2] & 0x7F)), (byte)(exponent + 2) };
        }

        private string WriteFile(IEnumerable<byte[]> parts)
        {
            string path = Path.Combine(directory, Guid.NewGuid().ToString("N"));
            using (var stream = File.Create(path))
            {
                foreach (byte[] part in parts)
                {
                    stream.Write(part, 0, part.Length);
                }
            }
            return path;
        }

        [Fact]
        public void PriceRecordReadsDateAndPricesFromBinaryFormatSingles()
        {
            // yymmdd with the year counted from 1900: 1170119 is 19 January 2017.
            string path = WriteFile(new[] { Mbf(1170119f), Mbf(10.5f), Mbf(12.25f), Mbf(-3.75f), Mbf(11f), Mbf(150000f), Mbf(0f) });

            PriceBar bar;
            using (var reader = new BinaryFileReader(path))
            {
                bar = new MarketSnapshotReader(reader).GetSnapshot();
            }

            Assert.Equal(new DateTime(2017, 1, 19), bar.Timestamp);
            Assert.Equal(10.5f, bar.Open);
            Assert.Equal(12.25f, bar.High);
            Assert.Equal(-3.75f, bar.Low);
            Assert.Equal(11f, bar.Close);
            Assert.Equal(150000f, bar.Volume);
            Assert.Equal(0f, bar.Change);
        }

        [Fact]
        public void PackedDatesTakeFourDigitYearsAsGivenAndRejectInvalidDays()
        {
            string path = WriteFile(new[] { BitConverter.GetBytes(20160229), BitConverter.GetBytes(970119), BitConverter.GetBytes(20170230) });

            using (var reader = new BinaryFileReader(path))
            {
                Assert.Equal(new DateTime(2016, 2, 29), reader.ReadDateFromInt32());
                Assert.Equal(new DateTime(1997, 1, 19), reader.ReadDateFromInt32());
                Assert.Throws<ArgumentOutOfRangeException>(() => reader.ReadDateFromInt32());
            }
        }

        [Fact]
        public void FixedStringsStopAtNulAndTrimmedStringsAtTheFirstSpace()
        {
            byte[] field = new byte[8];
            System.Text.Encoding.ASCII.GetBytes("AB C\0xyz").CopyTo(field, 0);
            string path = WriteFile(new[] { field, field, new byte[] { 42 } });

            using (var reader = new BinaryFileReader(path))
            {
                Assert.Equal("AB C", reader.ReadFixedString(8));
                Assert.Equal("AB", reader.ReadTrimmedString(8));
                // Both readers leave the reader at the end of their field.
                Assert.Equal(42, reader.ReadByte());
            }
        }

        /// <summary>
        /// Stands for the symbol record of the master file, pointing at the test's data file.
        /// </summary>
        private sealed class DataFileSymbol : ITickerSymbolInfo
        {
            private readonly string path;

            public DataFileSymbol(string path)
            {
                this.path = path;
            }

            public string TickerSymbol => "ABC";

            public string GetFullSymbol() => "ABC Limited";

            public DateTime GetStartDate() => DateTime.MinValue;

            public DateTime GetEndDate() => DateTime.MaxValue;

            public string GetFilePath(DirectoryInfo directory) => path;

            public int CompareTo(ITickerSymbolInfo other) => string.Compare(TickerSymbol, other.TickerSymbol, true);
        }

        private static byte[] Int16(int value) => new[] { (byte)value, (byte)(value >> 8) };

        private static IEnumerable<byte[]> PriceRecord(float date, float close)
        {
            return new[] { Mbf(date), Mbf(close - 1f), Mbf(close + 1f), Mbf(close - 2f), Mbf(close), Mbf(1000f), Mbf(0f) };
        }

        [Fact]
        public void DataFileReadsTheRecordsAfterItsHeaderAndFindsThemByDate()
        {
            // Header: two bytes, the last record number (records + 1), 24 bytes; then 28-byte
            // records for 17, 18 and 19 January 2017.
            var parts = new List<byte[]> { new byte[2], Int16(4), new byte[24] };
            parts.AddRange(PriceRecord(1170117f, 10f));
            parts.AddRange(PriceRecord(1170118f, 11f));
            parts.AddRange(PriceRecord(1170119f, 12f));
            string path = WriteFile(parts);

            using (var reader = new DataFileReader(new DataFileSymbol(path), new DirectoryInfo(directory)))
            {
                Assert.Equal(3, reader.GetRecordCount());
                Assert.Equal(new DateTime(2017, 1, 17), reader[0].Timestamp);
                Assert.Equal(12f, reader[2].Close);
                Assert.Equal(13f, reader[2].High);
                Assert.Equal(1, reader.FindIndexByDate(new DateTime(2017, 1, 18)));
                // A date after the last record gives the complement of the record count.
                Assert.Equal(~3, reader.FindIndexByDate(new DateTime(2017, 1, 20)));
            }
        }

        [Fact]
        public void MasterRecordReadsSymbolNameAndDataDatesAndSortsSymbolsIgnoringCase()
        {
            var record = new byte[150];
            System.Text.Encoding.ASCII.GetBytes("MSFT").CopyTo(record, 1);
            System.Text.Encoding.ASCII.GetBytes("MICROSOFT CORP").CopyTo(record, 16);
            Int16(5).CopyTo(record, 65);
            BitConverter.GetBytes(19860313).CopyTo(record, 104);
            BitConverter.GetBytes(20170119).CopyTo(record, 116);
            string path = WriteFile(new[] { record, new byte[] { 7 } });

            TickerRecord symbol;
            using (var reader = new BinaryFileReader(path))
            {
                symbol = new TickerRecord(reader);
                // The record is read to its end, so the next one starts right after it.
                Assert.Equal(7, reader.ReadByte());
            }

            Assert.Equal("MSFT", symbol.TickerSymbol);
            Assert.Equal("MICROSOFT CORP", symbol.GetFullSymbol());
            Assert.Equal(new DateTime(1986, 3, 13), symbol.GetStartDate());
            Assert.Equal(new DateTime(2017, 1, 19), symbol.GetEndDate());
            Assert.Equal(0, symbol.CompareTo(new TickerKey2("msft")));
            Assert.True(symbol.CompareTo(new TickerKey2("AAPL")) > 0);
        }

        private static byte[] MasterRecord(string symbol, string name, int fileNumber)
        {
            var record = new byte[150];
            System.Text.Encoding.ASCII.GetBytes(symbol).CopyTo(record, 1);
            System.Text.Encoding.ASCII.GetBytes(name).CopyTo(record, 16);
            Int16(fileNumber).CopyTo(record, 65);
            BitConverter.GetBytes(20170117).CopyTo(record, 104);
            BitConverter.GetBytes(20170118).CopyTo(record, 116);
            return record;
        }

        [Fact]
        public void DataFolderFindsSymbolsInItsMasterFileAndOpensTheirDataFiles()
        {
            // The master file: a 150-byte header with the record count at byte 10, then one
            // record per symbol naming its data file under Tickers.
            byte[] header = new byte[150];
            Int16(2).CopyTo(header, 10);
            File.WriteAllBytes(Path.Combine(directory, "XMASTER"), Combine(new[] { header, MasterRecord("MSFT", "MICROSOFT CORP", 5), MasterRecord("AAPL", "APPLE INC", 7) }));
            Directory.CreateDirectory(Path.Combine(directory, "Tickers"));
            var data = new List<byte[]> { new byte[2], Int16(3), new byte[24] };
            data.AddRange(PriceRecord(1170117f, 10f));
            data.AddRange(PriceRecord(1170118f, 11f));
            File.WriteAllBytes(Path.Combine(directory, "Tickers", "5"), Combine(data));
            string empty = Path.Combine(directory, "empty");
            Directory.CreateDirectory(empty);

            Assert.True(EntryFolder.IsValidDataFolder(directory));
            Assert.False(EntryFolder.IsValidDataFolder(empty));
            var folder = new EntryFolder(directory);
            Assert.True(folder.Contains("msft"));
            Assert.True(folder.Contains("AAPL"));
            Assert.False(folder.Contains("IBM"));
            using (DataFileReader reader = folder.GetItem("MSFT"))
            {
                Assert.Equal(2, reader.GetRecordCount());
                Assert.Equal(new DateTime(2017, 1, 18), reader[1].Timestamp);
                Assert.Equal(11f, reader[1].Close);
            }
        }

        private static byte[] Combine(IEnumerable<byte[]> parts)
        {
            var stream = new MemoryStream();
            foreach (byte[] part in parts)
            {
                stream.Write(part, 0, part.Length);
            }
            return stream.ToArray();
        }

        /// <summary>
        /// The header of a quote file (TimeSeries opens the file itself only past a path check that
        /// reads a hidden string, so the header is written to memory here).
        /// </summary>
        [Fact]
        public void QuoteFileHeaderReadsBackWhatWasWrittenAndRejectsDamagedBytes()
        {
            var written = new StorageHeader<IQuote>(new QuoteRecordSerializer()) { Count = 3 };
            written.SetCreatedTime(new DateTime(2017, 1, 19, 10, 0, 0, DateTimeKind.Utc));
            written.SetModifiedTime(new DateTime(2017, 1, 19, 10, 2, 0, DateTimeKind.Local));
            var memory = new MemoryStream();
            using (var stream = new BinaryPayloadStream(memory))
            {
                stream.WriteInt(7);
                written.Write(stream);
                stream.SetPosition(4);
                var read = new StorageHeader<IQuote>(new QuoteRecordSerializer());
                read.Read(stream);

                Assert.Equal(3, read.Count);
                Assert.Equal(written.GetCreatedTime(), read.GetCreatedTime());
                Assert.Equal(DateTimeKind.Local, read.GetModifiedTime().Kind);
                Assert.Equal(new Version(1, 0), read.GetVersion());
                // The header spans from where it starts to where the stream is left.
                Assert.Equal(4, read.GetBegin());
                Assert.Equal(memory.Length, read.GetEnd());

                // A changed byte in the block fails its checksum.
                memory.GetBuffer()[20] ^= 1;
                stream.SetPosition(4);
                Assert.Throws<InvalidDataException>(() => read.Read(stream));
            }
        }

        [Fact]
        public void DownloadedStockInfoUpdatesTheInstrumentOnlyWhereItHasValues()
        {
            var stored = new DividendInfoData { Description = "ABC Limited", DividendRatePerUnit = 0.5m, ExDividendDate = new DateTime(2017, 1, 2) };
            InstrumentBase instrument = new StockInfoController("ABC", stored);
            var before = (StockInfoSnapshot)instrument.GetFeedDescriptor();

            // What the ticker-info download applies: a pay date and a blank description.
            instrument.Apply(new DividendInfoData { Description = " ", DividendPayDate = new DateTime(2017, 1, 20) });

            IDividendStockInfo after = ((StockInfoSnapshot)instrument.GetFeedDescriptor()).GetStockInfo();
            Assert.Equal("ABC Limited", after.Description);
            Assert.Equal(0.5m, after.DividendRatePerUnit);
            Assert.Equal(new DateTime(2017, 1, 2), after.ExDividendDate);
            Assert.Equal(new DateTime(2017, 1, 20), after.DividendPayDate);
            // Snapshots and the instrument hold copies: neither the earlier snapshot nor the
            // stored info see the update.
            Assert.Null(before.GetStockInfo().DividendPayDate);
            Assert.Null(stored.DividendPayDate);
        }

        // The polling scheduler's PauseAll holds back every feed timer until ResumeAll, and
        // PauseTimer holds back one feed's timer until ResumeTimer. (Its timers are made by
        // Register from a feed's market settings, so the test puts one in.)
        [Fact]
        public void SchedulerPausingHoldsBackTheFeedTimersUntilResumed()
        {
            int ticks = 0;
            var scheduler = new DataFeedScheduler(null, null, null);
            var timers = (Dictionary<DataFeedGroupKey, MarketHoursTimer>)typeof(DataFeedScheduler)
                .GetField("timers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(scheduler);
            timers[new DataFeedGroupKey(1)] = new MarketHoursTimer(state => System.Threading.Interlocked.Increment(ref ticks), 10);
            try
            {
                scheduler.PauseAll();
                System.Threading.Thread.Sleep(300);
                Assert.Equal(0, System.Threading.Volatile.Read(ref ticks));

                scheduler.ResumeAll();
                System.Threading.Thread.Sleep(300);
                Assert.NotEqual(0, System.Threading.Volatile.Read(ref ticks));

                Assert.True(scheduler.PauseTimer(new DataFeedGroupKey(1)));
                int pausedTicks = System.Threading.Volatile.Read(ref ticks);
                System.Threading.Thread.Sleep(100);
                Assert.Equal(pausedTicks, System.Threading.Volatile.Read(ref ticks));

                Assert.True(scheduler.ResumeTimer(new DataFeedGroupKey(1)));
                System.Threading.Thread.Sleep(100);
                Assert.NotEqual(pausedTicks, System.Threading.Volatile.Read(ref ticks));
            }
            finally
            {
                scheduler.Dispose();
            }
        }
    }
}
