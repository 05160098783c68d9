/*
 * Base view model for a grid whose columns come from a stored CustomGridObject definition and
 * whose rows come from subclasses through FetchRawRows. OnAfterSaveOriginal clears the grid and
 * rebuilds its columns from the definition, ordered by Order. That also fills _columnDefinitions,
 * which maps each position to a value type and a positional field name. CreateDataSource turns
 * each raw record into a RowBinding by matching its values by position against that array, and
 * skips failing records with a status message. OnDataLoading then appends the rows on the
 * dispatcher, so the columns must be defined before any rows are built.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using DevExpress.Xpo;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using ColumnValueType = PortfolioManager.DatabaseModel.ColumnValueType;
using UnboundColumnType = DevExpress.Data.UnboundColumnType;

public abstract class CustomGridBase<T> : LayoutGridViewModel<RowBinding<T>, InstanceHolder>
{
    /// <summary>
    /// Per-column entry stored by position: valueType picks the type check, name appears in error
    /// messages and fieldName is the key given to SetColumnValue.
    /// </summary>
    private struct ColumnDescriptor
    {
        public ColumnValueType valueType;
        public ColumnFormatType formatType;
        public string name;
        public string fieldName;
    }

    private readonly ObservableList<RowBinding<T>> _gridSource;
    private readonly ModelKey<CustomGridObject> _customGridDefinition;
    /// <summary>
    /// Null until the first successful column load, and left unchanged when a load fails;
    /// CreateColumnValues indexes it by value position, so a record with more values than columns
    /// throws IndexOutOfRangeException.
    /// </summary>
    private ColumnDescriptor[] _columnDefinitions;

    protected abstract OptionalValue<TaggedList<ValueWithArguments<T>, InstanceHolder>> FetchRawRows();

    /// <summary>
    /// The layout key includes the definition's Oid, so each definition gets its own layout; the
    /// grid is bound to _gridSource once here and later filled and cleared in place.
    /// </summary>
    protected CustomGridBase(Window window, ViewContext2 viewContext, ModelKey<CustomGridObject> customGridDefinition) : base(window, viewContext, $"MarketSurveillanceGrid${customGridDefinition.Oid}")
    {
        _gridSource = new ObservableList<RowBinding<T>>();
        _customGridDefinition = customGridDefinition;
        GetGridModel().Grid.ItemsSource = _gridSource;
    }

    protected ModelKey<CustomGridObject> GetGridObject()
    {
        return _customGridDefinition;
    }

    private void CreateCustomColumnsAndDefineGridColumns()
    {
        using (var uow = new UnitOfWork())
        {
            // On a failed load the method only logs and returns, so when called from
            // OnAfterSaveOriginal the grid stays without columns.
            if (LazyDataContext.TryGetObject<CustomGridObject>(uow, GetGridObject(), out CustomGridObject gridObject) == false)
            {
                LogMessage(MessageType.Error, "Loading custom column information failed, grid might miss some columns");
                return;
            }

            IList<CustomGridColumnObject> customGridColumns = gridObject.CustomGridColumnObjects;
            // Sorting by Order fixes the positions: position i is both the grid field Column{i}
            // and the index of the matching value in every record's Data array.
            List<CustomGridColumnObject> columns = CollectionExtensions.AsReusable(customGridColumns.OrderBy(a => a.Order));
            int columnCount = columns.Count;

            _columnDefinitions = new ColumnDescriptor[columnCount];

            for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
            {
                // Declared inside the loop, so the configure callback for each Standard column
                // captures that column's own value type.
                var columnDefinition = new
                                       {
                                           ColumnValueType = columns[columnIndex].ColumnValueType
                                       };

                // Grid field names are positional (Column0, Column1, ..., the row's properties), so
                // they stay unique even when two stored columns share a display name.
                string gridColumnName = $"Column{columnIndex}";
                string objectColumnName = columns[columnIndex].Name;
                ColumnFormatType columnFormatType = columns[columnIndex].ColumnFormatType;

                _columnDefinitions[columnIndex] = new ColumnDescriptor
                                                  {
                                                      valueType = columnDefinition.ColumnValueType,
                                                      formatType = columnFormatType,
                                                      name = objectColumnName,
                                                      fieldName = gridColumnName
                                                  };

                // Only Standard columns set a data type, through ConvertUnboundColumnType; if that
                // callback runs for a value type other than the four it maps, it throws
                // InvalidEnumException.
                switch (columnFormatType)
                {
                    case ColumnFormatType.Standard:
                        GetGridModel().AddDetailColumn(gridColumnName,
                                                         objectColumnName,
                                                         c => c.ConfigureColumnDataType(ConvertUnboundColumnType(columnDefinition.ColumnValueType)));
                        break;
                    case ColumnFormatType.Html:
                        GetGridModel().AddHtmlColumn(gridColumnName, objectColumnName, null);
                        break;
                    case ColumnFormatType.Decimal:
                        GetGridModel().AddNumericColumn(gridColumnName, objectColumnName, null);
                        break;
                    case ColumnFormatType.Integer:
                        GetGridModel().AddIntegerColumn(gridColumnName, objectColumnName, null);
                        break;
                    case ColumnFormatType.Percent:
                        GetGridModel().AddPercentColumn(gridColumnName, objectColumnName, null);
                        break;
                    default:
                        throw new InvalidEnumException(columns[columnIndex].ColumnFormatType, StringResolver.GetString(-997583015));
                }
            }
        }
    }

    /// <summary>
    /// Maps the stored value type to the grid's unbound type; for example, Decimal becomes
    /// UnboundColumnType.Decimal.
    /// </summary>
    private static UnboundColumnType ConvertUnboundColumnType(ColumnValueType valueType)
    {
        switch (valueType)
        {
            case ColumnValueType.String:
                return UnboundColumnType.String;
            case ColumnValueType.DateTime:
                return UnboundColumnType.DateTime;
            case ColumnValueType.Boolean:
                return UnboundColumnType.Boolean;
            case ColumnValueType.Decimal:
                return UnboundColumnType.Decimal;
            default:
                throw new InvalidEnumException(valueType, StringResolver.GetString(-997583035));
        }
    }

    /// <summary>
    /// The Begin/EndDataUpdate pair batches the clearing and the column rebuild into one grid
    /// refresh; rows are dropped together with the columns, so no row built for the old positions
    /// remains.
    /// </summary>
    protected override void OnAfterSaveOriginal()
    {
        base.OnAfterSaveOriginal();
        GetGridModel().Grid.BeginDataUpdate();

        _gridSource.Clear();
        GetGridModel().ClearColumns();

        CreateCustomColumnsAndDefineGridColumns();

        GetGridModel().Grid.EndDataUpdate();
    }

    /// <summary>
    /// Returns empty when FetchRawRows has nothing. Otherwise one row is built per record, and any
    /// record that fails is reported and skipped: 10 records with 2 bad ones give 8 rows and 2
    /// status messages.
    /// </summary>
    protected sealed override OptionalValue<TaggedList<RowBinding<T>, InstanceHolder>> CreateDataSource()
    {
        var newDataOptional = FetchRawRows();

        if (newDataOptional.HasValue())
        {
            var newRows = new List<RowBinding<T>>(newDataOptional.Value.GetItems().Count);

            foreach (var record in newDataOptional.Value.GetItems())
            {
                var tempRow = CreateDashboardGridRow(record);
                if (tempRow.GetKind() == ResultState.Failure)
                {
                    // Validation messages are shown as warnings, and every other failure is
                    // reported through its exception.
                    if (tempRow.GetError().GetKind() == ValidationFailureKind.ErrorMessage)
                    {
                        ViewPanelState().AddStatusMessage(MessageType.Warning, tempRow.GetError().ErrorMessage);
                    }
                    else
                    {
                        ViewPanelState().AddStatusMessage(tempRow.GetError().Exception);
                    }

                    continue;
                }

                newRows.Add(tempRow.Value);
            }

            return ResultFactory.Success(new TaggedList<RowBinding<T>, InstanceHolder>(newRows, InstanceHolder.GetInstance()));
        }

        return ResultFactory.Empty();
    }

    /// <summary>
    /// The rows are appended later on the UI thread at Background priority, and _gridSource is not
    /// cleared here, so they add to whatever rows are already present.
    /// </summary>
    protected override void OnDataLoading(OptionalValue<TaggedList<RowBinding<T>, InstanceHolder>> newDataOptional)
    {
        base.OnDataLoading(newDataOptional);

        GetDispatcher().BeginInvoke((Action) (() =>
                                              {
                                                  GetGridModel().Grid.BeginDataUpdate();

                                                  if (newDataOptional.HasValue())
                                                  {
                                                      _gridSource.AddRange(newDataOptional.Value.GetItems());
                                                  }

                                                  GetGridModel().Grid.EndDataUpdate();
                                              }), DispatcherPriority.Background);
    }

    /// <summary>
    /// Writes values into an existing row and reports only the first mismatch as a warning; values
    /// before the failing position stay set.
    /// </summary>
    protected void ValidateRow(RowBinding<T> row, object[] values)
    {
        OptionalValue<string> valueError = CreateColumnValues(row, values);
        if (valueError.HasValue())
        {
            ViewPanelState().AddStatusMessage(MessageType.Warning, valueError.Value);
        }
    }

    /// <summary>
    /// Stores one value if it fits the column type: a Boolean column accepts true as it is, while
    /// "yes" fails with a message naming the column and System.String. A String column accepts
    /// anything through ToString. A null value reaches value.GetType() or value.ToString() for
    /// Boolean, DateTime and String columns, and that throws NullReferenceException.
    /// </summary>
    private static bool TryCompleteDashboardGridRow(RowBinding<T> row, ColumnDescriptor colDef, object value, out string error)
    {
        switch (colDef.valueType)
        {
            case ColumnValueType.Boolean:
                if (value is bool)
                {
                    row.SetColumnValue(colDef.fieldName, value);
                    break;
                }
                error = $"The value for column '{colDef.name}' must be of type boolean, but an object of type '{value.GetType()}' was passed";
                return false;
            case ColumnValueType.String:
                row.SetColumnValue(colDef.fieldName, value.ToString());
                break;
            case ColumnValueType.Decimal:
                if (TypeNumericChecks.IsFractional(value))
                {
                    row.SetColumnValue(colDef.fieldName, value);
                    break;
                }
                error = $"The value for column '{colDef.name}' must be of a decimal type, but an object of type '{value.GetType()}' was passed";
                return false;
            case ColumnValueType.DateTime:
                if (value is DateTime)
                {
                    row.SetColumnValue(colDef.fieldName, value);
                    break;
                }
                error = $"The value for column '{colDef.name}' must be of type 'DateTime', but an object of type '{value.GetType()}' was passed";
                return false;
            default:
                throw new InvalidEnumException(colDef.formatType, StringResolver.GetString(-997583759));
        }

        error = string.Empty;
        return true;
    }

    /// <summary>
    /// The row wraps the record's value, and any column error turns the whole row into a Failure
    /// carrying that message.
    /// </summary>
    private EvaluationResult<RowBinding<T>> CreateDashboardGridRow(ValueWithArguments<T> dataItem)
    {
        var row = new RowBinding<T>(dataItem.GetValue());

        var valueError = CreateColumnValues(row, dataItem.Data);
        if (valueError.HasValue())
            return new Failure(valueError.Value);

        return EvaluationResultFactory.Wrap(row);
    }

    /// <summary>
    /// Loops over the values rather than the columns, so a short array leaves the trailing columns
    /// unset; it stops at the first error and returns that message as the optional value.
    /// </summary>
    private OptionalValue<string> CreateColumnValues(RowBinding<T> row, object[] values)
    {
        for (int columnIndex = 0; columnIndex < values.Length; columnIndex++)
        {
            var colDef = _columnDefinitions[columnIndex];
            var value = values[columnIndex];
            if (TryCompleteDashboardGridRow(row, colDef, value, out string errorMessage) == false)
            {
                return errorMessage;
            }
        }

        return ResultFactory.Empty();
    }
}
