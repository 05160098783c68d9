using System;
using System.IO;
using System.Threading;
using PortfolioManager.ImportTransaction.Core.Plugin;
using Xunit;

namespace PortfolioManager.Tests
{
    /// <summary>
    /// The CSV transaction import, from its source plugins on.
    /// </summary>
    public class ImportTests
    {
        [Fact]
        public void FileSourceHandsTheWholeFileTextToTheImport()
        {
            string path = Path.GetTempFileName();
            try
            {
                const string text = "Symbol,Date,Quantity,Price\r\nABC,2017-01-19,100,12.5\r\n";
                File.WriteAllText(path, text);
                ICsvSourcePlugin source = new CsvFileSourcePlugin2(path);

                EvaluationResult<string> result = source.GetCsvText(CancellationToken.None, message => { });

                Assert.Equal(ResultState.Success, result.GetKind());
                Assert.Equal(text, result.Value);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
