/*
 * Validates the column mapping page of a transaction import. ImportPageValidator runs first; only
 * if it passes are the columns with an assigned field type validated and the five required field
 * types checked. All errors share the import validation heading.
 */
using PortfolioManager.DatabaseModel.ImportTransaction;
using PortfolioManager.ImportTransaction.Core;
using PortfolioManager.Resources;
using PortfolioManager.UI.Window.ImportTransaction;
using System.Collections.Generic;
using System.Linq;
using FluentValidation;

namespace PortfolioManager.Validation.Validator.UI.Window.ImportTransaction
{
    public sealed class Page1ModelValidator
    : ValidatorBase
    {
        /// <summary>
        /// Each of these must be mapped to at least one column; every missing one adds its own
        /// error.
        /// </summary>
        private static readonly List<FieldType> RequiredFieldTypes = new List<FieldType>()
        {
            FieldType.TransactionType,
            FieldType.Symbol,
            FieldType.TransactionDateTime,
            FieldType.Quantity,
            FieldType.Price
        };

        public Page1ModelValidator(Page1Model page1Model)
        {
            if (this.ValidateAndCollect<Page1Model, ImportPageValidator>(DevExpressUI.ImportTransactionValidationError, page1Model, StringResolver.GetString(-997508982)))
            {
                // Columns without a field type are skipped; this deferred query is enumerated
                // twice, here and by ToLookup.
                var fieldTypesList = page1Model.ColumnToFieldMaps.Where(item => item.FieldType.HasValue);
                foreach (var columnToFieldMap in fieldTypesList)
                {
                    this.ValidateAndCollect<ColumnToFieldMap, ColumnToFieldMapValidator>(DevExpressUI.ImportTransactionValidationError, columnToFieldMap, StringResolver.GetString(-997508982));
                }

                // A type mapped to several columns counts once. Example: with only Symbol and
                // Price mapped, three errors name TransactionType, TransactionDateTime and
                // Quantity.
                var fieldTypes = fieldTypesList.ToLookup(fieldTypeColum => fieldTypeColum.FieldType.Value);
                foreach (var fieldType in Page1ModelValidator.RequiredFieldTypes)
                {
                    if (!fieldTypes.Contains(fieldType))
                    {
                        var errorMessage = string.Format(DevExpressUI.ImportTransactionRequiredFieldTypeMissing, EnumDisplayCache.GetEnumDisplay(fieldType).Display);
                        this.AddError(DevExpressUI.ImportTransactionValidationError, errorMessage);
                    }
                }
            }
        }
    }
}
