/*
 * Turns CSV text into a DataTable and then runs per-column preprocessing formulas over its cells.
 * ParseCsv makes columns from the header when the configuration has one, loads each record as a
 * row, and returns a Failure instead of throwing. ValidateRows then walks the rows. For each
 * mapped column that is enabled for preprocessing, it evaluates the column's code with the cell
 * value set as a variable. It writes back the result or records the error under that row's index.
 * Formula engines are created once per column and reused across rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;

using CsvHelper;
using CsvHelper.Configuration;

using PortfolioManager.DatabaseModel.ImportTransaction;
using PortfolioManager.ImportTransaction.Core;
using PortfolioManager.Util;

public sealed class CsvImportService
{
    /// <summary>
    /// Preprocesses values, based off literal text within the import file, column mappings, and mapped values.
    /// </summary>
    /// <param name="dataTable">
    /// Source data/text to be preprocessed.
    /// </param>
    /// <param name="columnFieldMappings">
    /// Enumeration detailing the column mapping types that will need to be preprocessed.
    /// </param>
    /// <param name="csvDataColumnMap">
    /// A map detailing the column name, enabled flag, and the preprocessor formula/code.
    /// </param>
    /// <param name="cancellationToken">
    /// A means by which to terminate processing within the calling thread.
    /// </param>
    public static System.Collections.Generic.Dictionary<int, Errors> ValidateRows(
        System.Data.DataTable dataTable,
        IEnumerable<ColumnToFieldMap> columnFieldMappings,
        IReadOnlyDictionary<string, CsvDataColumnObject> csvDataColumnMap,
        CancellationToken cancellationToken)
    {
        int rowIndex;
        // Keys are zero-based row indexes; a row gets an entry only after its first failure, so an
        // empty result means no evaluation failed.
        Dictionary<int, Errors> output = new Dictionary<int, Errors>();
        // Per-column engine cache that lives only for this call and is shared by every row.
        Dictionary<string, FormulaEngine> preprocessors = new Dictionary<string, FormulaEngine>();

        for (rowIndex = 0; rowIndex < dataTable.Rows.Count; rowIndex++)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // Pairs with EndEdit below, so the row's changes to all of its columns are committed
            // together.
            dataTable.Rows[rowIndex].BeginEdit();

            // Mappings without a field type, or naming a column absent from the table, are skipped
            // without an error.
            foreach (ColumnToFieldMap columnToFieldMap in columnFieldMappings.Where(
                a => a.FieldType.HasValue
                  && dataTable.Columns.Contains(a.ColumnName)))
            {
                CsvDataColumnObject processingObject;
                // Columns missing from the map, or with preprocessing switched off, keep their
                // original text.
                if (csvDataColumnMap.TryGetValue(columnToFieldMap.ColumnName, out processingObject) && processingObject.PreprocessValues)
                {
                    FormulaEngine preprocessor = GetPreprocessor(preprocessors, columnToFieldMap.ColumnName);
                    preprocessor.SetVariable(StringResolver.GetString(-997460608), dataTable.Rows[rowIndex][columnToFieldMap.ColumnName]);
                    EvaluationResult<string> result = RequestHelper.QueryString(preprocessor, processingObject.PreprocessingCode);
                    // On failure the cell keeps its old value and the message is stored under the
                    // column name, so one row can collect errors from several columns.
                    if (result.GetKind() == ResultState.Failure)
                    {
                        Errors rowErrors;
                        if (!output.TryGetValue(rowIndex, out rowErrors))
                        {
                            rowErrors = new Errors();
                            output.Add(rowIndex, rowErrors);
                        }
                        rowErrors.AddError(columnToFieldMap.ColumnName, result.GetError());
                    }
                    else
                    {
                        dataTable.Rows[rowIndex][columnToFieldMap.ColumnName] = result.Value;
                    }
                }
            }

            dataTable.Rows[rowIndex].EndEdit();
        }

        return output;
    }

    /// <summary>
    /// Builds an engine the first time a column name is seen and returns the cached one afterwards.
    /// </summary>
    private static FormulaEngine GetPreprocessor(Dictionary<string, FormulaEngine> preprocessors, string columnName)
    {
        FormulaEngine result;
        if (!preprocessors.TryGetValue(columnName, out result))
        {
            result = FormulaLimitsProvider.CreateLimitsAction();
            preprocessors.Add(columnName, result);
        }

        return result;
    }

    public static EvaluationResult<DataTable> ParseCsv(string fileText, CsvHelper.Configuration.Configuration config)
    {
        EvaluationResult<DataTable> output;
        var csvReader = new CsvReader(new StringReader(fileText), config);
        DataTable dataTable = new DataTable();
        dataTable.BeginLoadData();
        try
        {
            // Fails when the text has no record; with a header configured it also fails when the
            // header can't be read or no data row follows it, so a file holding only a header line
            // fails.
            if (csvReader.Read() == false || (config.HasHeaderRecord && !(csvReader.ReadHeader() && csvReader.Read())))
            {
                return new Failure(StringResolver.GetString(-997494213));
            }

            if (config.HasHeaderRecord)
            {
                foreach (string h in csvReader.Context.HeaderRecord)
                {
                    dataTable.Columns.Add(h);
                }
            }

            // do-while because the checks above already read the first data record, which must be
            // loaded before the reader advances.
            do
            {
                dataTable.LoadDataRow(csvReader.Context.Record, LoadOption.Upsert);
            } while (csvReader.Read());

            output = EvaluationResultFactory.Wrap(dataTable);
        }
        catch (Exception ex)
        {
            output = new Failure(ex);
        }
        finally
        {
            // Runs on every path, including the early return above, so the table always leaves
            // load mode.
            dataTable.EndLoadData();
        }

        return output;
    }
}
