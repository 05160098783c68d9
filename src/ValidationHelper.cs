/*
 * Validates UI selections and reports problems through message boxes, with every text taken from
 * StringResolver by integer key. Each ValidateRecord overload sends its argument to RequireNotNull
 * with its own message and title keys. RequireNotNull shows a warning and returns false when the
 * item is null, so callers can bail out early. The remaining helpers show fixed info, warning,
 * error and yes/no prompts, or turn an IReadOnlyErrors or Failure into an error box. The class
 * holds no state, so its methods can be called in any order.
 */
using System.Windows;
using PortfolioManager.Controller;
using PortfolioManager.DataFeed.Core.Plugin;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.DatabaseModel.ImportTransaction;
using PortfolioManager.DatabaseModel.TradingNote;
using PortfolioManager.Formula.Parameter;
using PortfolioManager.Util;

/// <summary>
/// A sealed class with only static members, used as a set of functions; nothing reads or writes
/// instance data.
/// </summary>
public sealed class ValidationHelper {
    /// <summary>
    /// The shared gate behind every ValidateRecord overload. It returns true without touching the
    /// UI when item is non-null. Otherwise it shows message and title as a single-button warning
    /// and returns false. Because item is typed object, a value type passed here is boxed and never
    /// counts as null.
    /// </summary>
    public static bool RequireNotNull(IMessageBoxService messageBox, object item, string message, string title) {
        // The check is on the reference only, so an object that exists but is empty or half-filled
        // still passes.
        if (null != item) {
            return true;
        }

        // The dialog is shown before false is returned, so a caller that tests the result has
        // already informed the user and should not show a second message.
        MessageBoxExtensions.ShowMessage(
            messageBox,
            message,
            title,
            MessageBoxButton.OK,
            MessageBoxImage.Warning);
        // The dialog's result is not used; with only an OK button, the outcome is false whatever
        // the user clicks.
        return false;
    }

    /// <summary>
    /// Each overload differs only in the pair of string keys it passes, so the user sees wording
    /// tied to the record type. The overload is picked by the argument's compile-time type, not its
    /// runtime type. A bare null literal would make the call ambiguous among these overloads.
    /// </summary>
    public static bool ValidateRecord(IMessageBoxService messageBox, AccountTransactionObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997544932), StringResolver.GetString(-997544706));
    }

    /// <summary>
    /// Like the overload above, this one resolves both strings each time it is called and then
    /// delegates to RequireNotNull.
    /// </summary>
    public static bool ValidateRecord(IMessageBoxService messageBox, VariableEntryBase item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997544743), StringResolver.GetString(-997544769));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, UserObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997544806), StringResolver.GetString(-997544825));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, ParameterObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997544599), StringResolver.GetString(-997544631));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, IncludeObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997544642), StringResolver.GetString(-997544676));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, SymbolObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997544701), StringResolver.GetString(-997544466));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, OutputFieldFormulaObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997544494), StringResolver.GetString(-997544529));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, LayoutObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997544575), StringResolver.GetString(-997543316));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, InstrumentFormulaObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997543344), StringResolver.GetString(-997543381));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, FormulaObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997543413), StringResolver.GetString(-997543191));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, TestingDataObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997543204), StringResolver.GetString(-997543247));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, CustomGridObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997543269), StringResolver.GetString(-997543056));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, CustomGridColumnObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997543074), StringResolver.GetString(-997543123));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, CurrencyConversionMapObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997543167), StringResolver.GetString(-997542945));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, CurrencyObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997542990), StringResolver.GetString(-997543021));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, TradeExpenseFormulaObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997543815), StringResolver.GetString(-997543851));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, AlertObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997543882), StringResolver.GetString(-997543918));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, TradeExpenseObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997543929), StringResolver.GetString(-997543717));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, TradingNoteObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997543740), StringResolver.GetString(-997543783));
    }

    /// <summary>
    /// ActiveDataFeed and DataFeedPluginInfo come from the data feed namespaces and not from the
    /// database model, yet they go through the same null gate.
    /// </summary>
    public static bool ValidateRecord(IMessageBoxService messageBox, ActiveDataFeed item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997543805), StringResolver.GetString(-997543581));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, DataFeedPluginInfo item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997543608), StringResolver.GetString(-997543647));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, WatchListObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997543665), StringResolver.GetString(-997543442));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, TradeGroupObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997543466), StringResolver.GetString(-997543512));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, TradeGroupUnionObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997543533), StringResolver.GetString(-997542293));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, AccountObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997542328), StringResolver.GetString(-997542346));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, MarketTradingHoursPeriodObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997542371), StringResolver.GetString(-997542161));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, MarketObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997542202), StringResolver.GetString(-997542235));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, MarketTradingHoursTemplateObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997542263), StringResolver.GetString(-997542051));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, TickerBaseObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997542090), StringResolver.GetString(-997542123));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, BrokerageFormulaObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997541895), StringResolver.GetString(-997541935));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, TrustDistributionObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997541954), StringResolver.GetString(-997542007));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, DividendObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997542807), StringResolver.GetString(-997542826));
    }

    /// <summary>
    /// If one of these parameter types derives from another, the more specific overload wins only
    /// when the variable's declared type is that specific type. A value held in a base-typed
    /// variable gets the base overload's message.
    /// </summary>
    public static bool ValidateRecord(IMessageBoxService messageBox, OpenShareTradeObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997542852), StringResolver.GetString(-997542891));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, OpenTradeBaseObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997542669), StringResolver.GetString(-997542702));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, PayoutObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997542726), StringResolver.GetString(-997542759));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, CsvDataTemplateObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997542771), StringResolver.GetString(-997542555));
    }

    public static bool ValidateRecord(IMessageBoxService messageBox, CsvDataColumnObject item) {
        return RequireNotNull(messageBox, item, StringResolver.GetString(-997542590), StringResolver.GetString(-997542632));
    }

    /// <summary>
    /// An OK-only box. No image argument is passed, so the icon comes from ShowMessage's default,
    /// and the result is discarded.
    /// </summary>
    public static void ShowInfo(IMessageBoxService messageBox) {
        MessageBoxExtensions.ShowMessage(
            messageBox,
            StringResolver.GetString(-997542649),
            StringResolver.GetString(-997542429),
            MessageBoxButton.OK);
    }

    /// <summary>
    /// Same shape as ShowInfo but with the warning icon and its own pair of keys; the result is
    /// ignored.
    /// </summary>
    public static void ShowWarning(IMessageBoxService messageBox) {
        MessageBoxExtensions.ShowMessage(
            messageBox,
            StringResolver.GetString(-997542442),
            StringResolver.GetString(-997542496),
            MessageBoxButton.OK,
            MessageBoxImage.Warning);
    }

    /// <summary>
    /// A Yes/No question. It returns true only when the dialog result equals MessageBoxResult.Yes.
    /// Any other result, including one from closing the window, yields false, so callers should
    /// treat false as a decline.
    /// </summary>
    public static bool ConfirmAction(IMessageBoxService messageBox) {
        return MessageBoxExtensions.ShowMessage(
            messageBox,
            StringResolver.GetString(-997542497),
            StringResolver.GetString(-997518311),
            MessageBoxButton.YesNo,
            MessageBoxImage.Question) == MessageBoxResult.Yes;
    }

    /// <summary>
    /// A fixed error box. Its title key is the same one that ShowErrors and ShowOperationResult
    /// use, so all error dialogs share one caption.
    /// </summary>
    public static void ShowError(IMessageBoxService messageBox) {
        MessageBoxExtensions.ShowMessage(
            messageBox,
            StringResolver.GetString(-997541265),
            StringResolver.GetString(-997472284),
            MessageBoxButton.OK,
            MessageBoxImage.Error);
    }

    /// <summary>
    /// The body text comes straight from errors.ErrorMessage, not from the resolver. Only the title
    /// is localized. A null errors argument fails on the property access before any box appears.
    /// </summary>
    public static void ShowErrors(IMessageBoxService messageBox, IReadOnlyErrors errors) {
        MessageBoxExtensions.ShowMessage(
            messageBox,
            errors.ErrorMessage,
            StringResolver.GetString(-997472284),
            MessageBoxButton.OK,
            MessageBoxImage.Error);
    }

    /// <summary>
    /// The failure is turned into an error dialog in one of two ways, chosen by GetKind(). Any kind
    /// other than ErrorMessage or Exception ends in an exception, not a dialog.
    /// </summary>
    public static void ShowOperationResult(IMessageBoxService messageBox, Failure failure) {
        // GetKind() is called again for each comparison, so both tests depend on it returning the
        // same value each time.
        if (failure.GetKind() == ValidationFailureKind.ErrorMessage) {
            // For a plain error message, the failure's own text is shown under the shared error
            // title.
            MessageBoxExtensions.ShowMessage(
                messageBox,
                failure.ErrorMessage,
                StringResolver.GetString(-997472284),
                MessageBoxButton.OK,
                MessageBoxImage.Error);
            // This return keeps execution from falling through to the Exception check and the
            // throw below.
            return;
        }
        // For an exception-based failure, only Exception.Message is shown. The exception type and
        // stack trace are not displayed, and nothing is rethrown.
        if (failure.GetKind() == ValidationFailureKind.Exception) {
            MessageBoxExtensions.ShowMessage(
                messageBox,
                failure.Exception.Message,
                StringResolver.GetString(-997472284),
                MessageBoxButton.OK,
                MessageBoxImage.Error);
            return;
        }
        // Reached only when neither of the two known kinds matched. The unexpected kind is passed
        // into InvalidEnumException along with a resolved message. A newly added
        // ValidationFailureKind value will throw here until it gets its own branch.
        throw new InvalidEnumException(failure.GetKind(), StringResolver.GetString(-997541324));
    }
}
