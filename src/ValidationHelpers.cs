/*
 * Static message-box helpers for WPF views, built on the DevExpress DXMessageBox. Most Validate
 * methods pass a typed object and fixed text to ValidateNotNullWithWarning. That method returns
 * true when the object is non-null; otherwise it shows an exclamation box and returns false, so
 * the caller can stop. The Show methods display fixed or supplied text with the given framework
 * element as owner, and ConfirmYesNo reports whether the user chose Yes. ShowOperationResultError
 * picks the text from a failure by its kind and throws on any other kind.
 */
using System;
using System.Windows;

using DevExpress.Xpf.Core;

using PortfolioManager;
using PortfolioManager.Util;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.TradingNote;
using PortfolioManager.Formula.Parameter;
using PortfolioManager.DatabaseModel.Formula;

/// <summary>
/// Holds no fields and every member is static, so it is called without an instance and keeps no
/// state between calls.
/// </summary>
public sealed class ValidationHelpers {

    /// <summary>Shows a warning if the specified element is null.</summary>
    /// <param name="msgFrameworkElement">The MSG framework element.</param>
    /// <param name="element">The element.</param>
    /// <param name="body">The body.</param>
    /// <param name="caption">The caption.</param>
    /// <returns><c>true</c> if the element is set; otherwise <c>false</c>.</returns>
    public static bool ValidateNotNullWithWarning(FrameworkElement msgFrameworkElement, object element, string body, string caption) {
        // A non-null element returns at once without any message; only null is rejected, and the
        // element's contents are never examined.
        if (element != null)
            return true;
        // The box has only an OK button, so its result is not needed to decide anything.
        DXMessageBox.Show(msgFrameworkElement, body, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        // False tells the caller that the element was missing and the user has already been
        // warned, so no second message is needed.
        return false;
    }

    /// <summary>Shows a warning if the specified object is null.</summary>
    /// <param name="msgFrameworkElement">The MSG framework element.</param>
    /// <param name="element">The element.</param>
    /// <returns></returns>
    public static bool ValidateObject(FrameworkElement msgFrameworkElement, object element) {
        // Accepts any object type; the typed methods below make the same check and differ only in
        // their parameter type and the text shown.
        return ValidateNotNullWithWarning(msgFrameworkElement, element, "This Object is currently empty!\nDelete or assign an instance of this object.", "Can't delete null Object!");
    }

    /// <summary>Shows the null.</summary>
    /// <param name="msgFrameworkElement">The MSG framework element.</param>
    /// <param name="noteObject">The note object.</param>
    /// <returns></returns>
    public static bool ValidateTradingNote(FrameworkElement msgFrameworkElement, TradingNoteObject noteObject) {
        // The typed parameter limits callers to a TradingNoteObject, but the check is still only
        // for null.
        return ValidateNotNullWithWarning(msgFrameworkElement, noteObject, "TN is currently empty!\nDelete or assign an instance to a TN.", "Can't delete null TN!");
    }

    /// <summary>Shows the null.</summary>
    /// <param name="msgFrameworkElement">The MSG framework element.</param>
    /// <param name="variableEntry">The variable entry.</param>
    /// <returns></returns>
    public static bool ValidateVariableEntry(FrameworkElement msgFrameworkElement, VariableEntryBase variableEntry) {
        return ValidateNotNullWithWarning(msgFrameworkElement, variableEntry, "Variable Entry is currently empty!\nDelete or assign an Variable Entry to this Variable Entry.", "Can't delete null Variable Entry!");
    }

    /// <summary>
    /// This and each Validate method below hand fixed body and caption text to
    /// ValidateNotNullWithWarning and pass its bool straight back.
    /// </summary>
    public static bool ValidateParameter(FrameworkElement msgFrameworkElement, ParameterObject parameter) {
        return ValidateNotNullWithWarning(msgFrameworkElement, parameter, "Parameter is currently empty!\nDelete or assign anParameter to this Parameter.", "Can't delete null Parameter!");
    }

    public static bool ValidateInclude(FrameworkElement msgFrameworkElement, IncludeObject include) {
        return ValidateNotNullWithWarning(msgFrameworkElement, include, "Include is currently empty!\nDelete or assign an Include to this Include.", "Can't delete null Include!");
    }

    public static bool ValidateSymbol(FrameworkElement msgFrameworkElement, SymbolObject symbol) {
        return ValidateNotNullWithWarning(msgFrameworkElement, symbol, "Symbol is currently empty!\nDelete or assign an Symbol to this Symbol.", "Can't delete null Symbol!");
    }

    public static bool ValidateOutputFieldFormula(FrameworkElement msgFrameworkElement, OutputFieldFormulaObject outputFieldObject) {
        return ValidateNotNullWithWarning(msgFrameworkElement, outputFieldObject, "Output Field is currently empty!\nDelete or assign an Output Field to this Output Field.", "Can't delete null Output Field!");
    }

    public static bool ValidateLayout(FrameworkElement msgFrameworkElement, LayoutObject layoutObject) {
        return ValidateNotNullWithWarning(msgFrameworkElement, layoutObject, "Layout is currently empty!\nDelete or assign an Layout to this Layout.", "Can't delete null Layout!");
    }

    public static bool ValidateInstrumentFormula(FrameworkElement msgFrameworkElement, InstrumentFormulaObject instrumentFormulaObject) {
        return ValidateNotNullWithWarning(msgFrameworkElement, instrumentFormulaObject, "Instrument Formula is currently empty!\nDelete or assign an Instrument Formula to this Instrument Formula.", "Can't delete null Instrument Formula!");
    }

    /// <summary>
    /// A formula object that exists but is incomplete still passes, since only a null reference
    /// triggers the warning.
    /// </summary>
    public static bool ValidateFormula(FrameworkElement msgFrameworkElement, FormulaObject formulaObject) {
        return ValidateNotNullWithWarning(msgFrameworkElement, formulaObject, "Formula is currently empty!\nDelete or assign an Formula to this Formula.", "Can't delete null Formula!");
    }

    public static bool ValidateTestingData(FrameworkElement msgFrameworkElement, TestingDataObject testingData) {
        return ValidateNotNullWithWarning(msgFrameworkElement, testingData, "Testing Data is currently empty!\nDelete or assign an Testing Data to this Testing Data.", "Can't delete null Testing Data!");
    }

    public static bool ValidateTradeExpense(FrameworkElement msgFrameworkElement, TradeExpenseObject tradeExpenseObject) {
        return ValidateNotNullWithWarning(msgFrameworkElement, tradeExpenseObject, "Trade Expense is currently empty!\nDelete or assign an Trade Expense to this Trade Expense.", "Can't delete null Trade Expense!");
    }

    public static bool ValidateWatchList(FrameworkElement msgFrameworkElement, WatchListObject watchListObject) {
        return ValidateNotNullWithWarning(msgFrameworkElement, watchListObject, "WatchList Kacka is currently empty!\nDelete or assign an WatchList Kacka to this WatchList Kacka.", "Can't delete null WatchList Kacka!");
    }

    public static bool ValidateMarketTradingHoursPeriod(FrameworkElement msgFrameworkElement, MarketTradingHoursPeriodObject tradingHoursPeriodObject) {
        return ValidateNotNullWithWarning(msgFrameworkElement, tradingHoursPeriodObject, "Trading hours period is currently empty!\nDelete or assign an Trading hours period to this Trading hours period.", "Can't delete null Trading hours period!");
    }

    public static bool ValidateMarket(FrameworkElement msgFrameworkElement, MarketObject marketObject) {
        return ValidateNotNullWithWarning(msgFrameworkElement, marketObject, "Market is currently empty!\nDelete or assign an Market to this Market.", "Can't delete null Market!");
    }

    public static bool ValidateMarketTradingHoursTemplate(FrameworkElement msgFrameworkElement, MarketTradingHoursTemplateObject marketTradingHoursTemplateObject) {
        return ValidateNotNullWithWarning(msgFrameworkElement, marketTradingHoursTemplateObject, "Trading hours template is currently empty!\nDelete or assign an Trading hours template to this Trading hours template.", "Can't delete null Trading hours template!");
    }

    public static bool ValidateTickerBase(FrameworkElement msgFrameworkElement, TickerBaseObject tickerBaseObject) {
        return ValidateNotNullWithWarning(msgFrameworkElement, tickerBaseObject, "Ticker is currently empty!\nDelete or assign an Ticker to this Ticker.", "Can't delete null Ticker!");
    }

    public static bool ValidateBrokerageFormula(FrameworkElement msgFrameworkElement, BrokerageFormulaObject brokerageFormulaObject) {
        // The text here speaks of Taxation rather than brokerage formula, so that is the wording
        // the user sees when this object is null.
        return ValidateNotNullWithWarning(msgFrameworkElement, brokerageFormulaObject, "Taxation not set!\nDelete or assign an Taxation to this Taxation.", "Can't delete null Taxation!");
    }

    public static bool ValidateTrustDistribution(FrameworkElement msgFrameworkElement, TrustDistributionObject trustDistributionObject) {
        return ValidateNotNullWithWarning(msgFrameworkElement, trustDistributionObject, "Trust distribution is currently empty!\nDelete or assign an Trust distribution to this Trust distribution.", "Can't delete null Trust distribution!");
    }

    public static bool ValidateDividend(FrameworkElement msgFrameworkElement, DividendObject dividendObject) {
        return ValidateNotNullWithWarning(msgFrameworkElement, dividendObject, "Dividend distribution is currently empty!\nDelete or assign an Dividend distribution to this Dividend distribution.", "Can't delete null Dividend distribution!");
    }

    public static bool ValidateOpenTradeBase(FrameworkElement msgFrameworkElement, OpenTradeBaseObject openTradeBaseObject) {
        return ValidateNotNullWithWarning(msgFrameworkElement, openTradeBaseObject, "Variabel Entry is currently empty!\nDelete or assign an Variabel Entry to this Variabel Entry.", "Can't delete null Variabel Entry!");
    }

    public static bool ValidatePayout(FrameworkElement msgFrameworkElement, PayoutObject payoutObject) {
        // Same pattern as the methods above: true for a non-null payout, otherwise a warning box
        // and false.
        return ValidateNotNullWithWarning(msgFrameworkElement, payoutObject, "Payout is currently empty!\nDelete or assign an Payout to this Payout.", "Can't delete null Payout!");
    }

    public static void ShowInfoMessage(FrameworkElement msgFrameworkElement) {
        // The box has OK only and no icon argument; nothing is returned, so the caller learns
        // nothing beyond the user closing it.
        MessageBoxResult r = DXMessageBox.Show(msgFrameworkElement, "Updating progress still running!", "It's currently not possible to do stuff, but errors might occur!", MessageBoxButton.OK);
    }

    public static void ShowWarningMessage(FrameworkElement msgFrameworkElement) {
        // The message says cached info has been erased, but this method itself erases nothing; it
        // only shows the text with an exclamation icon.
        MessageBoxResult r = DXMessageBox.Show(msgFrameworkElement, "There where no changes detected but all cached info has been erased!\nEvery Ticker should be downloaded again, at the next download event.", "No changes, but eeverything is still fine!", MessageBoxButton.OK, MessageBoxImage.Exclamation);
    }

    public static bool ConfirmYesNo(FrameworkElement msgFrameworkElement) {
        // True only when the result equals Yes; No, or any other result, gives false.
        return DXMessageBox.Show(msgFrameworkElement, "There where no changes found!\nDo you still want to update the ticker?", "NICE nothing to do, but erase the cache!", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
    }

    public static void ShowErrorMessage(FrameworkElement msgFrameworkElement) {
        // Fixed text with a Stop icon and no parameters for details; ShowValidationErrors and
        // ShowOperationResultError are the methods that show specific error text.
        MessageBoxResult r = DXMessageBox.Show(msgFrameworkElement, "Some stuff is wrong, try again!\nErrors are: ", "ERROR Please no!", MessageBoxButton.OK, MessageBoxImage.Stop);
    }

    /// <summary>Shows the specified validation result.</summary>
    /// <param name="msgFrameworkElement">The MSG framework element.</param>
    /// <param name="validationResult">The validation result.</param>
    public static void ShowValidationErrors(FrameworkElement msgFrameworkElement, IReadOnlyErrors validationResult) {
        // The body is validationResult.ErrorMessage; a null validationResult throws
        // NullReferenceException before any box appears.
        MessageBoxResult r = DXMessageBox.Show(msgFrameworkElement, validationResult.ErrorMessage, "ERROR Please no!", MessageBoxButton.OK, MessageBoxImage.Stop);
    }

    /// <summary>Shows the specified validation result.</summary>
    /// <param name="msgFrameworkElement">The MSG framework element.</param>
    /// <param name="validationResult">The validation result.</param>
    public static void ShowOperationResultError(FrameworkElement msgFrameworkElement, Failure validationResult) {
        // The branch taken decides which text the user sees: ErrorMessage for the ErrorMessage kind, the
        // exception's Message for the Exception kind.
        switch (validationResult.GetKind()) {
            case ValidationFailureKind.ErrorMessage:
                DXMessageBox.Show(msgFrameworkElement, validationResult.ErrorMessage, "ERROR Please no!", MessageBoxButton.OK, MessageBoxImage.Stop);
                break;
            case ValidationFailureKind.Exception:
                // Only the exception's Message is shown, not its type or stack trace; a null
                // Exception in this branch would throw NullReferenceException instead of showing a
                // box.
                DXMessageBox.Show(msgFrameworkElement, validationResult.Exception.Message, "ERROR Please no!", MessageBoxButton.OK, MessageBoxImage.Stop);
                break;
            default:
                // Any kind other than the two handled ends here, so a new ValidationFailureKind
                // value needs its own case or the method throws instead of showing a message;
                // GetKind is called again to put the offending value into the exception.
                throw new InvalidEnumException(validationResult.GetKind(), "Unknown failure kind!");
        }
    }
}
