/*
 * Builds a sortable list of saved values for the parameters of one formula, taken from an alert,
 * currency conversion map, output field, grid column or trade expense. Each constructor first
 * creates the empty list. It then walks the chosen formula's parameters, asks the matching
 * AlertFormulaResolver method for one SavedValueObject per parameter, and appends each in
 * parameter order. The list is the only state and is set only during construction.
 */
using System.Collections.Generic;

using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;

public sealed class SavedValueBuilder
{    
    /// <summary>
    /// formulaType selects the alert's condition or message formula; any other kind throws before a
    /// value is added.
    /// </summary>
    public SavedValueBuilder(UserObject userObject, AlertObject alertObject, ValidationIssueKind formulaType)
    {
        // Creating the list must come first, since every initializer adds to it.
        CreateSavedValueObjects();
        InitSavedValuesObjects(userObject, alertObject, formulaType);
    }

    public SavedValueBuilder(UserObject userObject, CurrencyConversionMapObject currencyConversionMap)
    {
        CreateSavedValueObjects();
        InitSavedValuesObjects(userObject, currencyConversionMap);
    }

    public SavedValueBuilder(UserObject userObject, OutputFieldFormulaObject outputFieldFormula)
    {
        CreateSavedValueObjects();
        InitSavedValuesObjects(userObject, outputFieldFormula);
    }

    public SavedValueBuilder(UserObject userObject, CustomGridColumnObject outputFieldFormula)
    {
        CreateSavedValueObjects();
        InitSavedValuesObjects(userObject, outputFieldFormula);
    }

    public SavedValueBuilder(UserObject userObject, TradeExpenseFormulaObject tradeExpenseFormulaObject)
    {
        CreateSavedValueObjects();
        InitSavedValuesObjects(userObject, tradeExpenseFormulaObject);
    }

    /// <summary>
    /// Holds one entry per parameter of the chosen formula, so a formula with no parameters leaves
    /// it empty.
    /// </summary>
    public SortableBindingList<SavedValueObject> SavedValueObjects { get; private set; }

    #region Private Functions

    private void CreateSavedValueObjects()
    {
        SavedValueObjects = new SortableBindingList<SavedValueObject>();
    }

    private void InitSavedValuesObjects(UserObject userObject, AlertObject alertObject, ValidationIssueKind formulaType)
    {
        IEnumerable<ParameterObject> parameterObjects;

        // The kind decides which of the alert's two formulas supplies the parameters, and the
        // resolver is also given the kind.
        switch (formulaType)
        {
            case ValidationIssueKind.Condition:
                parameterObjects = alertObject.ConditionFormulaObject.ParameterObjects;
                break;
            case ValidationIssueKind.Message:
                parameterObjects = alertObject.MessageFormulaObject.ParameterObjects;
                break;
            default:
                // Any other kind stops construction here, so no builder is returned.
                throw new InvalidEnumException(formulaType, StringResolver.GetString(-997496668));
        }

        foreach (var parameterObject in parameterObjects)
        {
            SavedValueObject savedValueObject;

            // The resolver fills savedValueObject through the out parameter, and it is appended as
            // returned, keeping parameter order.
            AlertFormulaResolver.ResolveAnyFromAlert(userObject, parameterObject,
                                                     alertObject, formulaType, out savedValueObject);

            SavedValueObjects.Add(savedValueObject);
        }
    }

    /// <summary>
    /// Same walk as the alert case but over the currency conversion formula, resolved against the
    /// map.
    /// </summary>
    private void InitSavedValuesObjects(UserObject userObject, CurrencyConversionMapObject currencyConversionMap)
    {
        var parameterObjects = currencyConversionMap.CurrencyConversionFormulaObject.ParameterObjects;
        ParameterObject parameterObject = null;

        foreach (var potentialParameterObject in parameterObjects)
        {
            // parameterObject only tracks the current item and is read just for the resolver call
            // below.
            parameterObject = potentialParameterObject;

            SavedValueObject savedValueObject;
            AlertFormulaResolver.ResolveAnyFromCurrencyMap(
                userObject, parameterObject, currencyConversionMap, out savedValueObject);

            SavedValueObjects.Add(savedValueObject);
        }
    }

    /// <summary>
    /// Grid column variant: parameters come from the column's FormulaObject and are resolved
    /// against the column.
    /// </summary>
    private void InitSavedValuesObjects(UserObject userObject, CustomGridColumnObject outputFieldFormula)
    {
        var parameterObjects = outputFieldFormula.FormulaObject.ParameterObjects;
        ParameterObject parameterObject = null;

        foreach (var potentialParameterObject in parameterObjects)
        {
            parameterObject = potentialParameterObject;

            SavedValueObject savedValueObject;
            AlertFormulaResolver.ResolveAnyFromGridColumn(
                userObject, parameterObject, outputFieldFormula, out savedValueObject);

            SavedValueObjects.Add(savedValueObject);
        }
    }

    /// <summary>
    /// Output field variant, resolved against the output field formula object.
    /// </summary>
    private void InitSavedValuesObjects(UserObject userObject, OutputFieldFormulaObject outputFieldFormula)
    {
        var parameterObjects = outputFieldFormula.FormulaObject.ParameterObjects;
        ParameterObject parameterObject = null;

        foreach (var potentialParameterObject in parameterObjects)
        {
            parameterObject = potentialParameterObject;

            SavedValueObject savedValueObject;
            AlertFormulaResolver.ResolveAnyFromOutputField(
                userObject, parameterObject, outputFieldFormula, out savedValueObject);

            SavedValueObjects.Add(savedValueObject);
        }
    }

    /// <summary>
    /// Trade expense variant, resolved against the trade expense formula object.
    /// </summary>
    private void InitSavedValuesObjects(UserObject userObject, TradeExpenseFormulaObject tradeExpenseFormulaObject)
    {
        var parameterObjects = tradeExpenseFormulaObject.FormulaObject.ParameterObjects;
        ParameterObject parameterObject = null;

        foreach (var potentialParameterObject in parameterObjects)
        {
            parameterObject = potentialParameterObject;

            SavedValueObject savedValueObject;
            AlertFormulaResolver.ResolveAnyFromTradeExpense(
                userObject, parameterObject, tradeExpenseFormulaObject, out savedValueObject);

            SavedValueObjects.Add(savedValueObject);
        }
    }
    #endregion Private Functions
}
