/*
 * Builds a lookup from DataTable column name to the import column settings that need value
 * preprocessing, so later code can match cells by name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

public sealed class ColumnMapper2
{
    public static Dictionary<string, PortfolioManager.DatabaseModel.ImportTransaction.CsvDataColumnObject> BuildColumnMap(DataTable dataTable, IEnumerable<PortfolioManager.DatabaseModel.ImportTransaction.CsvDataColumnObject> source)
    {
        var result = new Dictionary<string, PortfolioManager.DatabaseModel.ImportTransaction.CsvDataColumnObject>();
        // Only settings with preprocessing switched on and non-blank code are mapped;
        // Dictionary.Add throws ArgumentException if two settings end up under the same name.
        foreach (var column in source.Where(o => o.PreprocessValues && !string.IsNullOrWhiteSpace(o.PreprocessingCode)))
        {
            if (column.UseColumnName)
            {
                result.Add(column.ColumnName, column);
            }
            else
            {
                // A positional setting is mapped under the table's actual column name; an index
                // past the last table column is skipped silently.
                if (column.ColumnIndex < dataTable.Columns.Count)
                {
                    var dColumnName = dataTable.Columns[column.ColumnIndex].ColumnName;
                    result.Add(dColumnName, column);
                }
            }
        }

        return result;
    }
}
