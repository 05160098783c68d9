using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using CsvHelper.Configuration;
using PortfolioManager.DatabaseModel.ImportTransaction;
using PortfolioManager.ImportTransaction.Core;
using PortfolioManager.ImportTransaction.Core.Plugin;
using Xunit;

namespace PortfolioManager.Tests
{
    /// <summary>
    /// The CSV transaction import: the source plugin hands over the text, CsvImportService turns it
    /// into a table, ColumnMapper recognises the columns.
    /// </summary>
    public class ImportTests
    {
        /// <summary>
        /// The settings the import window uses when no CSV template is chosen.
        /// </summary>
        private static Configuration WindowDefaults()
        {
            return new Configuration
            {
                CultureInfo = CultureInfo.InvariantCulture,
                AllowComments = true,
                IgnoreBlankLines = true,
                ShouldSkipRecord = record => Array.TrueForAll(record, string.IsNullOrEmpty),
                TrimOptions = TrimOptions.Trim,
                HasHeaderRecord = true,
            };
        }

        [Fact]
        public void FileTextBecomesATableWithTrimmedHeadersAndOneRowPerRecord()
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, " Symbol , Market,Volume, Price\r\nBHP, ASX ,100,12.5\r\n\r\n,,,\r\n# a comment\r\nRIO,ASX,50,80\r\n");
                ICsvSourcePlugin source = new CsvFileSourcePlugin2(path);

                EvaluationResult<string> text = source.GetCsvText(CancellationToken.None, message => { });
                EvaluationResult<DataTable> table = CsvImportService.ParseCsv(text.Value, WindowDefaults());

                Assert.Equal(ResultState.Success, table.GetKind());
                Assert.Equal(new[] { "Symbol", "Market", "Volume", "Price" }, table.Value.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                // Blank lines, all-empty records and comments are skipped.
                Assert.Equal(2, table.Value.Rows.Count);
                Assert.Equal(new object[] { "BHP", "ASX", "100", "12.5" }, table.Value.Rows[0].ItemArray);
                Assert.Equal("RIO", table.Value.Rows[1]["Symbol"]);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ARecordLongerThanTheHeaderIsReturnedAsAFailure()
        {
            EvaluationResult<DataTable> table = CsvImportService.ParseCsv("Symbol,Price\r\nBHP,12.5,extra\r\n", WindowDefaults());

            Assert.Equal(ResultState.Failure, table.GetKind());
            Assert.Equal(ValidationFailureKind.Exception, table.GetError().GetKind());
        }

        [Fact]
        public void ColumnsAreRecognisedByTheWordsInTheirNames()
        {
            var maps = new[] { "Symbol", "Market", "Volume", "Unit Price", "Brokerage Charges", "Tick Size", "Trade Date" }
                .Select(name => new ColumnToFieldMap(name)).ToList();

            ColumnMapper.AssignFieldTypes(maps);

            Assert.Equal(
                new FieldType?[] { FieldType.Symbol, FieldType.Market, FieldType.Quantity, FieldType.Price, FieldType.BrokerageExpenses, FieldType.TickSize, null },
                maps.Select(m => m.FieldType));
        }
    }
}
