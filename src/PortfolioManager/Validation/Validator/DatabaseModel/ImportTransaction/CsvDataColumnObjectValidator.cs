/*
 * Validates one CSV import column against its own rules and against its sibling columns. If basic
 * validation passes, it parses the optional preprocessing code. It then checks that the field type
 * is unique among the columns, and that the column name or the column index is unique too. All
 * errors share one label.
 */
using PortfolioManager.DatabaseModel;
using System.Collections.Generic;
using System.Linq;
using PortfolioManager.DatabaseModel.ImportTransaction;

namespace PortfolioManager.Validation.Validator.DatabaseModel.ImportTransaction
{
    public sealed class CsvDataColumnObjectValidator : ValidatorBase
    {
        public CsvDataColumnObjectValidator(IEnumerable<CsvDataColumnObject> csvDataColumnObjects, CsvDataColumnObject csvDataColumnObject)
        {
            if (!ValidateAndCollect<CsvDataColumnObject, CsvDataColumnValidator>(Constants.CsvDataColumnTypeAndFieldType, csvDataColumnObject, new[] { StringResolver.GetString(-997508982) }))
                return;

            // Preprocessing code is parsed only when PreprocessValues is set. A parse failure adds
            // the parser's exception message as the error.
            if(csvDataColumnObject.PreprocessValues && !FormulaLimitsProvider.CreateLimitsAction().TryParse(csvDataColumnObject.PreprocessingCode, out var ex))
                AddError(Constants.CsvDataColumnTypeAndFieldType, ex.Message);

            if(csvDataColumnObjects.Any(a=> a.FieldType == csvDataColumnObject.FieldType && a != csvDataColumnObject))
                AddError(Constants.CsvDataColumnTypeAndFieldType, Constants.CsvDataColumnFieldTypeIsNotUnique);
            // A column that uses its name is compared only with other columns that use their
            // names. A column that uses its index is compared only with other index-based columns.
            // So two columns can share index 3 if one of them uses its name.
            if(csvDataColumnObject.UseColumnName && csvDataColumnObjects.Any(a=> a.UseColumnName && a.ColumnName == csvDataColumnObject.ColumnName && a != csvDataColumnObject))
                AddError(Constants.CsvDataColumnTypeAndFieldType, Constants.CsvDataColumnNameIsNotUnique);
            if (!csvDataColumnObject.UseColumnName && csvDataColumnObjects.Any(a => !a.UseColumnName && a.ColumnIndex == csvDataColumnObject.ColumnIndex && a != csvDataColumnObject))
                AddError(Constants.CsvDataColumnTypeAndFieldType, Constants.CsvDataColumnIndexIsNotUnique);
        }
    }
}
