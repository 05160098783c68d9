/*
 * Looks up per-user saved values for formula parameters, keyed by the object that owns the
 * formula: an alert (split into condition and message formulas), a currency conversion map, a
 * custom grid column, an output field formula or a trade expense formula. Each owner kind has
 * typed resolvers that only read, and a ResolveAny method that finds a record or creates and
 * attaches one. Every path narrows the parameter's record list by user, by SavedValueOwnerType tag
 * and by an owner-property comparison. No state is kept between calls; all state lives in the
 * record lists on the parameter objects.
 */
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Has only static methods and no fields, so calls share nothing except the record lists on the
/// parameter objects passed in. A record added by one ResolveAny call is visible to every later
/// lookup on the same parameter, whichever method makes that lookup.
/// </summary>
public sealed class AlertFormulaResolver
{
    /// <summary>
    /// The typed FromAlert methods all follow one pattern. Condition reads records bound through
    /// ConditionFormulaAlertObject, and Message reads records bound through
    /// MessageFormulaAlertObject. Any other kind throws. They never create records; with no match
    /// they return the parameter's DefaultValue.
    /// </summary>
    public static bool ResolveBoolFromAlert(UserObject userObject, BoolParameterObject formulaParameterObject
        , AlertObject alertObject, ValidationIssueKind formulaFamily)
    {
        // The family decides two things that must agree: which alert property the filter compares
        // and which owner tag the record must carry. For a Condition lookup on alert A, only
        // records tagged ConditionFormulaAlert whose ConditionFormulaAlertObject is A qualify, so
        // a record tagged MessageFormulaAlert that points at A is skipped.
        switch (formulaFamily)
        {
            case ValidationIssueKind.Condition:
                // The lambda captures alertObject and compares with ==, so a null alert matches
                // records whose ConditionFormulaAlertObject is null, provided they also belong to
                // the user and carry the condition tag.
                return ResolveBoolSavedValue(userObject, formulaParameterObject
                    , (p => p.ConditionFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.ConditionFormulaAlert);
            // The same alert can hold separate values for its condition and its message formula,
            // because this branch filters on a different property and tag than the Condition
            // branch.
            case ValidationIssueKind.Message:
                return ResolveBoolSavedValue(userObject, formulaParameterObject
                    , (p => p.MessageFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.MessageFormulaAlert);
            default:
                // An unhandled family throws before any record list is read. The message text
                // comes from StringResolver.
                throw new InvalidEnumException(formulaFamily, StringResolver.GetString(-997496704));
        }
    }

    public static int ResolveIntegerFromAlert(UserObject userObject, IntegerParameterObject formulaParameterObject
        , AlertObject alertObject, ValidationIssueKind formulaFamily)
    {
        switch (formulaFamily)
        {
            case ValidationIssueKind.Condition:
                // Returns the stored int even when it is 0. DefaultValue replaces the stored value
                // only when no record matches, not when the saved number equals zero or some other
                // special value.
                return ResolveIntegerSavedValue(userObject, formulaParameterObject
                    , (p => p.ConditionFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.ConditionFormulaAlert);
            case ValidationIssueKind.Message:
                return ResolveIntegerSavedValue(userObject, formulaParameterObject
                    , (p => p.MessageFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.MessageFormulaAlert);
            default:
                // Every typed alert resolver passes this same resource id to its exception, while
                // ResolveAnyFromAlert uses a different one.
                throw new InvalidEnumException(formulaFamily, StringResolver.GetString(-997496704));
        }
    }

    public static double ResolveDoubleFromAlert(UserObject userObject, DoubleParameterObject formulaParameterObject
        , AlertObject alertObject, ValidationIssueKind formulaFamily)
    {
        switch (formulaFamily)
        {
            case ValidationIssueKind.Condition:
                // A stored double is returned as it is. The default is used only when no record
                // qualifies, never because of the stored number itself.
                return ResolveDoubleSavedValue(userObject, formulaParameterObject
                    , (p => p.ConditionFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.ConditionFormulaAlert);
            case ValidationIssueKind.Message:
                return ResolveDoubleSavedValue(userObject, formulaParameterObject
                    , (p => p.MessageFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.MessageFormulaAlert);
            default:
                throw new InvalidEnumException(formulaFamily, StringResolver.GetString(-997496704));
        }
    }

    public static decimal ResolveDecimalFromAlert(UserObject userObject, DecimalParameterObject formulaParameterObject
        , AlertObject alertObject, ValidationIssueKind formulaFamily)
    {
        switch (formulaFamily)
        {
            case ValidationIssueKind.Condition:
                // For decimals the same rule holds. A saved 0m still wins over a DefaultValue of,
                // say, 5m, because the presence of a record decides the result, not its value.
                return ResolveDecimalSavedValue(userObject, formulaParameterObject
                    , (p => p.ConditionFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.ConditionFormulaAlert);
            case ValidationIssueKind.Message:
                return ResolveDecimalSavedValue(userObject, formulaParameterObject
                    , (p => p.MessageFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.MessageFormulaAlert);
            default:
                throw new InvalidEnumException(formulaFamily, StringResolver.GetString(-997496704));
        }
    }

    public static string ResolveStringFromAlert(UserObject userObject, StringParameterObject formulaParameterObject
        , AlertObject alertObject, ValidationIssueKind formulaFamily)
    {
        switch (formulaFamily)
        {
            case ValidationIssueKind.Condition:
                // For strings, a matching record whose Value is null or empty is returned
                // unchanged. Unlike the key resolvers, the string path has no ?? fallback to
                // DefaultValue.
                return ResolveStringSavedValue(userObject, formulaParameterObject
                    , (p => p.ConditionFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.ConditionFormulaAlert);
            case ValidationIssueKind.Message:
                return ResolveStringSavedValue(userObject, formulaParameterObject
                    , (p => p.MessageFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.MessageFormulaAlert);
            default:
                throw new InvalidEnumException(formulaFamily, StringResolver.GetString(-997496704));
        }
    }

    public static DateTime ResolveDateTimeFromAlert(UserObject userObject, DateTimeParameterObject formulaParameterObject
        , AlertObject alertObject, ValidationIssueKind formulaFamily)
    {
        switch (formulaFamily)
        {
            case ValidationIssueKind.Condition:
                // A saved DateTime, including default(DateTime), is returned directly. Only a
                // missing record yields the parameter default.
                return ResolveDateTimeSavedValue(userObject, formulaParameterObject
                    , (p => p.ConditionFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.ConditionFormulaAlert);
            case ValidationIssueKind.Message:
                return ResolveDateTimeSavedValue(userObject, formulaParameterObject
                    , (p => p.MessageFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.MessageFormulaAlert);
            default:
                throw new InvalidEnumException(formulaFamily, StringResolver.GetString(-997496704));
        }
    }

    public static ModelKey<AccountObject> ResolveAccountFromAlert(UserObject userObject, AccountParameterObject formulaParameterObject
        , AlertObject alertObject, ValidationIssueKind formulaFamily)
    {
        switch (formulaFamily)
        {
            case ValidationIssueKind.Condition:
                // Resolves to the account key rather than the account object.
                // ResolveAccountSavedValue also falls back to the default when the matching record
                // holds no account.
                return ResolveAccountSavedValue(userObject, formulaParameterObject
                    , (p => p.ConditionFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.ConditionFormulaAlert);
            case ValidationIssueKind.Message:
                return ResolveAccountSavedValue(userObject, formulaParameterObject
                    , (p => p.MessageFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.MessageFormulaAlert);
            default:
                throw new InvalidEnumException(formulaFamily, StringResolver.GetString(-997496704));
        }
    }

    public static ModelKey<WatchListObject> ResolveWatchListFromAlert(UserObject userObject, WatchListParameterObject formulaParameterObject
        , AlertObject alertObject, ValidationIssueKind formulaFamily)
    {
        switch (formulaFamily)
        {
            case ValidationIssueKind.Condition:
                // Watch list keys follow the account rule: a missing record, or a record without a
                // watch list, both give the parameter's default key.
                return ResolveWatchListSavedValue(userObject, formulaParameterObject
                    , (p => p.ConditionFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.ConditionFormulaAlert);
            case ValidationIssueKind.Message:
                return ResolveWatchListSavedValue(userObject, formulaParameterObject
                    , (p => p.MessageFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.MessageFormulaAlert);
            default:
                throw new InvalidEnumException(formulaFamily, StringResolver.GetString(-997496704));
        }
    }

    public static ModelKey<TradeGroupObject> ResolveTradeGroupFromAlert(UserObject userObject, TradeGroupParameterObject formulaParameterObject
        , AlertObject alertObject, ValidationIssueKind formulaFamily)
    {
        switch (formulaFamily)
        {
            case ValidationIssueKind.Condition:
                // Returns one trade group key, with the same null fallback to DefaultValue as the
                // account and watch list resolvers.
                return ResolveTradeGroupSavedValue(userObject, formulaParameterObject
                    , (p => p.ConditionFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.ConditionFormulaAlert);
            case ValidationIssueKind.Message:
                return ResolveTradeGroupSavedValue(userObject, formulaParameterObject
                    , (p => p.MessageFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.MessageFormulaAlert);
            default:
                throw new InvalidEnumException(formulaFamily, StringResolver.GetString(-997496704));
        }
    }

    public static ModelKey<TradeGroupObject>[] ResolveTradeGroupsFromAlert(UserObject userObject, TradeGroupsParameterObject formulaParameterObject
        , AlertObject alertObject, ValidationIssueKind formulaFamily)
    {
        switch (formulaFamily)
        {
            case ValidationIssueKind.Condition:
                // Returns an array of trade group keys. A matching record with an empty list
                // yields an empty array, not DefaultValue, because the fallback applies only when
                // no record matches.
                return ResolveTradeGroupsSavedValue(userObject, formulaParameterObject
                    , (p => p.ConditionFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.ConditionFormulaAlert);
            case ValidationIssueKind.Message:
                return ResolveTradeGroupsSavedValue(userObject, formulaParameterObject
                    , (p => p.MessageFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.MessageFormulaAlert);
            default:
                throw new InvalidEnumException(formulaFamily, StringResolver.GetString(-997496704));
        }
    }

    public static ModelKey<TradeGroupUnionObject> ResolveTradeGroupUnionFromAlert(UserObject userObject, TradeGroupUnionParameterObject formulaParameterObject
        , AlertObject alertObject, ValidationIssueKind formulaFamily)
    {
        switch (formulaFamily)
        {
            case ValidationIssueKind.Condition:
                // Single union key, with the same null fallback as the other single-key resolvers.
                return ResolveTradeGroupUnionSavedValue(userObject, formulaParameterObject
                    , (p => p.ConditionFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.ConditionFormulaAlert);
            case ValidationIssueKind.Message:
                return ResolveTradeGroupUnionSavedValue(userObject, formulaParameterObject
                    , (p => p.MessageFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.MessageFormulaAlert);
            default:
                throw new InvalidEnumException(formulaFamily, StringResolver.GetString(-997496704));
        }
    }

    public static ModelKey<TradeGroupUnionObject>[] ResolveTradeGroupUnionsFromAlert(UserObject userObject, TradeGroupUnionsParameterObject formulaParameterObject
        , AlertObject alertObject, ValidationIssueKind formulaFamily)
    {
        switch (formulaFamily)
        {
            case ValidationIssueKind.Condition:
                // Array of union keys. As with trade groups, an empty saved list stays an empty
                // array instead of turning into the default.
                return ResolveTradeGroupUnionsSavedValue(userObject, formulaParameterObject
                    , (p => p.ConditionFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.ConditionFormulaAlert);
            case ValidationIssueKind.Message:
                return ResolveTradeGroupUnionsSavedValue(userObject, formulaParameterObject
                    , (p => p.MessageFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.MessageFormulaAlert);
            default:
                throw new InvalidEnumException(formulaFamily, StringResolver.GetString(-997496704));
        }
    }

    public static ModelKey<CurrencyObject> ResolveCurrencyFromAlert(UserObject userObject, CurrencyParameterObject formulaParameterObject
        , AlertObject alertObject, ValidationIssueKind formulaFamily)
    {
        switch (formulaFamily)
        {
            case ValidationIssueKind.Condition:
                // Currency key, falling back to DefaultValue when there is no record or the record
                // has no currency.
                return ResolveCurrencySavedValue(userObject, formulaParameterObject
                    , (p => p.ConditionFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.ConditionFormulaAlert);
            case ValidationIssueKind.Message:
                return ResolveCurrencySavedValue(userObject, formulaParameterObject
                    , (p => p.MessageFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.MessageFormulaAlert);
            default:
                throw new InvalidEnumException(formulaFamily, StringResolver.GetString(-997496704));
        }
    }

    public static ModelKey<TickerBaseObject> ResolveTickerFromAlert(UserObject userObject, TickerParameterObject formulaParameterObject
        , AlertObject alertObject, ValidationIssueKind formulaFamily)
    {
        switch (formulaFamily)
        {
            case ValidationIssueKind.Condition:
                // The key is typed on TickerBaseObject, so the saved ticker's key is returned
                // under that base type.
                return ResolveTickerSavedValue(userObject, formulaParameterObject
                    , (p => p.ConditionFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.ConditionFormulaAlert);
            case ValidationIssueKind.Message:
                return ResolveTickerSavedValue(userObject, formulaParameterObject
                    , (p => p.MessageFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.MessageFormulaAlert);
            default:
                throw new InvalidEnumException(formulaFamily, StringResolver.GetString(-997496704));
        }
    }

    /// <summary>
    /// Unlike the typed alert resolvers, this one can add a record. It returns true when a matching
    /// record exists and false when it had to create one, and valueObject holds the record in both
    /// cases. BindSavedValue picks the concrete record type from the runtime type of
    /// formulaParameterObject.
    /// </summary>
    public static bool ResolveAnyFromAlert(UserObject userObject, ParameterObject formulaParameterObject
        , AlertObject alertObject, ValidationIssueKind formulaFamily, out SavedValueObject valueObject)
    {
        switch (formulaFamily)
        {
            case ValidationIssueKind.Condition:
                // The setter writes the same property that the filter reads, so a record created
                // here passes the filter next time. Two calls for the same user, alert and family
                // return false and then true, with the same record both times.
                return BindSavedValue(userObject, formulaParameterObject
                    , (p => p.ConditionFormulaAlertObject = alertObject)
                    , (p => p.ConditionFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.ConditionFormulaAlert
                    , out valueObject);
            case ValidationIssueKind.Message:
                // The message branch binds through MessageFormulaAlertObject, so creating a
                // message record never makes a condition lookup on the same alert succeed.
                return BindSavedValue(userObject, formulaParameterObject
                    , (p => p.MessageFormulaAlertObject = alertObject)
                    , (p => p.MessageFormulaAlertObject == alertObject)
                    , SavedValueOwnerType.MessageFormulaAlert
                    , out valueObject);
            default:
                // Unknown families throw before BindSavedValue runs, so no record is created.
                throw new InvalidEnumException(formulaFamily, StringResolver.GetString(-997496465));
        }
    }

    /// <summary>
    /// Currency map lookups have a single owner property, so there is no family switch and no
    /// exception path. The record must match both the map and the CurrencyConversionMap tag.
    /// </summary>
    public static bool ResolveBoolFromCurrencyMap(UserObject userObject, BoolParameterObject formulaParameterObject
        , CurrencyConversionMapObject currencyConversionMapObject)
    {
        // Returns the first matching record's bool, or DefaultValue. A stored false is returned
        // even when DefaultValue is true.
        return ResolveBoolSavedValue(userObject, formulaParameterObject
            , (p => p.CurrencyConversionMapObject == currencyConversionMapObject)
            , SavedValueOwnerType.CurrencyConversionMap);
    }

    public static int ResolveIntegerFromCurrencyMap(UserObject userObject, IntegerParameterObject formulaParameterObject
        , CurrencyConversionMapObject currencyConversionMapObject)
    {
        // The CurrencyMap resolvers differ only in which typed SavedValue helper they call, and
        // therefore which record list they read. The owner filter and the tag are identical across
        // the group.
        return ResolveIntegerSavedValue(userObject, formulaParameterObject
            , (p => p.CurrencyConversionMapObject == currencyConversionMapObject)
            , SavedValueOwnerType.CurrencyConversionMap);
    }

    public static double ResolveDoubleFromCurrencyMap(UserObject userObject, DoubleParameterObject formulaParameterObject
        , CurrencyConversionMapObject currencyConversionMapObject)
    {
        return ResolveDoubleSavedValue(userObject, formulaParameterObject
            , (p => p.CurrencyConversionMapObject == currencyConversionMapObject)
            , SavedValueOwnerType.CurrencyConversionMap);
    }

    public static decimal ResolveDecimalFromCurrencyMap(UserObject userObject, DecimalParameterObject formulaParameterObject
        , CurrencyConversionMapObject currencyConversionMapObject)
    {
        return ResolveDecimalSavedValue(userObject, formulaParameterObject
            , (p => p.CurrencyConversionMapObject == currencyConversionMapObject)
            , SavedValueOwnerType.CurrencyConversionMap);
    }

    public static string ResolveStringFromCurrencyMap(UserObject userObject, StringParameterObject formulaParameterObject
        , CurrencyConversionMapObject currencyConversionMapObject)
    {
        return ResolveStringSavedValue(userObject, formulaParameterObject
            , (p => p.CurrencyConversionMapObject == currencyConversionMapObject)
            , SavedValueOwnerType.CurrencyConversionMap);
    }

    public static DateTime ResolveDateTimeFromCurrencyMap(UserObject userObject, DateTimeParameterObject formulaParameterObject
        , CurrencyConversionMapObject currencyConversionMapObject)
    {
        return ResolveDateTimeSavedValue(userObject, formulaParameterObject
            , (p => p.CurrencyConversionMapObject == currencyConversionMapObject)
            , SavedValueOwnerType.CurrencyConversionMap);
    }

    public static ModelKey<AccountObject> ResolveAccountFromCurrencyMap(UserObject userObject, AccountParameterObject formulaParameterObject
        , CurrencyConversionMapObject currencyConversionMapObject)
    {
        // Account key for this map. A record present but holding no account gives DefaultValue
        // through the account resolver's fallback.
        return ResolveAccountSavedValue(userObject, formulaParameterObject
            , (p => p.CurrencyConversionMapObject == currencyConversionMapObject)
            , SavedValueOwnerType.CurrencyConversionMap);
    }

    public static ModelKey<WatchListObject> ResolveWatchListFromCurrencyMap(UserObject userObject, WatchListParameterObject formulaParameterObject
        , CurrencyConversionMapObject currencyConversionMapObject)
    {
        return ResolveWatchListSavedValue(userObject, formulaParameterObject
            , (p => p.CurrencyConversionMapObject == currencyConversionMapObject)
            , SavedValueOwnerType.CurrencyConversionMap);
    }

    public static ModelKey<TradeGroupObject> ResolveTradeGroupFromCurrencyMap(UserObject userObject, TradeGroupParameterObject formulaParameterObject
        , CurrencyConversionMapObject currencyConversionMapObject)
    {
        return ResolveTradeGroupSavedValue(userObject, formulaParameterObject
            , (p => p.CurrencyConversionMapObject == currencyConversionMapObject)
            , SavedValueOwnerType.CurrencyConversionMap);
    }

    public static ModelKey<TradeGroupObject>[] ResolveTradeGroupsFromCurrencyMap(UserObject userObject, TradeGroupsParameterObject formulaParameterObject
        , CurrencyConversionMapObject currencyConversionMapObject)
    {
        // A saved empty trade group list for this map comes back as an empty array.
        return ResolveTradeGroupsSavedValue(userObject, formulaParameterObject
            , (p => p.CurrencyConversionMapObject == currencyConversionMapObject)
            , SavedValueOwnerType.CurrencyConversionMap);
    }

    public static ModelKey<TradeGroupUnionObject> ResolveTradeGroupUnionFromCurrencyMap(UserObject userObject, TradeGroupUnionParameterObject formulaParameterObject
        , CurrencyConversionMapObject currencyConversionMapObject)
    {
        return ResolveTradeGroupUnionSavedValue(userObject, formulaParameterObject
            , (p => p.CurrencyConversionMapObject == currencyConversionMapObject)
            , SavedValueOwnerType.CurrencyConversionMap);
    }

    public static ModelKey<TradeGroupUnionObject>[] ResolveTradeGroupUnionsFromCurrencyMap(UserObject userObject, TradeGroupUnionsParameterObject formulaParameterObject
        , CurrencyConversionMapObject currencyConversionMapObject)
    {
        return ResolveTradeGroupUnionsSavedValue(userObject, formulaParameterObject
            , (p => p.CurrencyConversionMapObject == currencyConversionMapObject)
            , SavedValueOwnerType.CurrencyConversionMap);
    }

    public static ModelKey<CurrencyObject> ResolveCurrencyFromCurrencyMap(UserObject userObject, CurrencyParameterObject formulaParameterObject
        , CurrencyConversionMapObject currencyConversionMapObject)
    {
        return ResolveCurrencySavedValue(userObject, formulaParameterObject
            , (p => p.CurrencyConversionMapObject == currencyConversionMapObject)
            , SavedValueOwnerType.CurrencyConversionMap);
    }

    public static ModelKey<TickerBaseObject> ResolveTickerFromCurrencyMap(UserObject userObject, TickerParameterObject formulaParameterObject
        , CurrencyConversionMapObject currencyConversionMapObject)
    {
        return ResolveTickerSavedValue(userObject, formulaParameterObject
            , (p => p.CurrencyConversionMapObject == currencyConversionMapObject)
            , SavedValueOwnerType.CurrencyConversionMap);
    }

    /// <summary>
    /// Finds or creates this map's record. The setter assigns CurrencyConversionMapObject and
    /// TryGetSavedValue sets the tag, so a new record meets both conditions that later lookups
    /// check.
    /// </summary>
    public static bool ResolveAnyFromCurrencyMap(UserObject userObject, ParameterObject formulaParameterObject
        , CurrencyConversionMapObject currencyConversionMapObject, out SavedValueObject valueObject)
    {
        return BindSavedValue(userObject, formulaParameterObject
            , (p => p.CurrencyConversionMapObject = currencyConversionMapObject)
            , (p => p.CurrencyConversionMapObject == currencyConversionMapObject)
            , SavedValueOwnerType.CurrencyConversionMap
            , out valueObject);
    }

    /// <summary>
    /// Grid column lookups compare CustomGridColumnObject and require the CustomGridColumn tag. A
    /// record for the same column under another tag is not returned.
    /// </summary>
    public static bool ResolveBoolFromGridColumn(UserObject userObject, BoolParameterObject formulaParameterObject
        , CustomGridColumnObject customGridColumnObject)
    {
        return ResolveBoolSavedValue(userObject, formulaParameterObject
            , (p => p.CustomGridColumnObject == customGridColumnObject)
            , SavedValueOwnerType.CustomGridColumn);
    }

    public static int ResolveIntegerFromGridColumn(UserObject userObject, IntegerParameterObject formulaParameterObject
        , CustomGridColumnObject customGridColumnObject)
    {
        // Each column keeps its own per-user int. Two columns on one parameter do not see each
        // other's records because the filter compares the column object.
        return ResolveIntegerSavedValue(userObject, formulaParameterObject
            , (p => p.CustomGridColumnObject == customGridColumnObject)
            , SavedValueOwnerType.CustomGridColumn);
    }

    public static double ResolveDoubleFromGridColumn(UserObject userObject, DoubleParameterObject formulaParameterObject
        , CustomGridColumnObject customGridColumnObject)
    {
        return ResolveDoubleSavedValue(userObject, formulaParameterObject
            , (p => p.CustomGridColumnObject == customGridColumnObject)
            , SavedValueOwnerType.CustomGridColumn);
    }

    public static decimal ResolveDecimalFromGridColumn(UserObject userObject, DecimalParameterObject formulaParameterObject
        , CustomGridColumnObject customGridColumnObject)
    {
        return ResolveDecimalSavedValue(userObject, formulaParameterObject
            , (p => p.CustomGridColumnObject == customGridColumnObject)
            , SavedValueOwnerType.CustomGridColumn);
    }

    public static string ResolveStringFromGridColumn(UserObject userObject, StringParameterObject formulaParameterObject
        , CustomGridColumnObject customGridColumnObject)
    {
        return ResolveStringSavedValue(userObject, formulaParameterObject
            , (p => p.CustomGridColumnObject == customGridColumnObject)
            , SavedValueOwnerType.CustomGridColumn);
    }

    public static DateTime ResolveDateTimeFromGridColumn(UserObject userObject, DateTimeParameterObject formulaParameterObject
        , CustomGridColumnObject customGridColumnObject)
    {
        // Returns the column's saved DateTime, or the parameter default when this user has no
        // record for the column.
        return ResolveDateTimeSavedValue(userObject, formulaParameterObject
            , (p => p.CustomGridColumnObject == customGridColumnObject)
            , SavedValueOwnerType.CustomGridColumn);
    }

    public static ModelKey<AccountObject> ResolveAccountFromGridColumn(UserObject userObject, AccountParameterObject formulaParameterObject
        , CustomGridColumnObject customGridColumnObject)
    {
        return ResolveAccountSavedValue(userObject, formulaParameterObject
            , (p => p.CustomGridColumnObject == customGridColumnObject)
            , SavedValueOwnerType.CustomGridColumn);
    }

    public static ModelKey<WatchListObject> ResolveWatchListFromGridColumn(UserObject userObject, WatchListParameterObject formulaParameterObject
        , CustomGridColumnObject customGridColumnObject)
    {
        return ResolveWatchListSavedValue(userObject, formulaParameterObject
            , (p => p.CustomGridColumnObject == customGridColumnObject)
            , SavedValueOwnerType.CustomGridColumn);
    }

    public static ModelKey<TradeGroupObject> ResolveTradeGroupFromGridColumn(UserObject userObject, TradeGroupParameterObject formulaParameterObject
        , CustomGridColumnObject customGridColumnObject)
    {
        return ResolveTradeGroupSavedValue(userObject, formulaParameterObject
            , (p => p.CustomGridColumnObject == customGridColumnObject)
            , SavedValueOwnerType.CustomGridColumn);
    }

    public static ModelKey<TradeGroupObject>[] ResolveTradeGroupsFromGridColumn(UserObject userObject, TradeGroupsParameterObject formulaParameterObject
        , CustomGridColumnObject customGridColumnObject)
    {
        // Trade group array for the column. An empty saved list gives an empty array, not the
        // default.
        return ResolveTradeGroupsSavedValue(userObject, formulaParameterObject
            , (p => p.CustomGridColumnObject == customGridColumnObject)
            , SavedValueOwnerType.CustomGridColumn);
    }

    public static ModelKey<TradeGroupUnionObject> ResolveTradeGroupUnionFromGridColumn(UserObject userObject, TradeGroupUnionParameterObject formulaParameterObject
        , CustomGridColumnObject customGridColumnObject)
    {
        return ResolveTradeGroupUnionSavedValue(userObject, formulaParameterObject
            , (p => p.CustomGridColumnObject == customGridColumnObject)
            , SavedValueOwnerType.CustomGridColumn);
    }

    public static ModelKey<TradeGroupUnionObject>[] ResolveTradeGroupUnionsFromGridColumn(UserObject userObject, TradeGroupUnionsParameterObject formulaParameterObject
        , CustomGridColumnObject customGridColumnObject)
    {
        return ResolveTradeGroupUnionsSavedValue(userObject, formulaParameterObject
            , (p => p.CustomGridColumnObject == customGridColumnObject)
            , SavedValueOwnerType.CustomGridColumn);
    }

    public static ModelKey<CurrencyObject> ResolveCurrencyFromGridColumn(UserObject userObject, CurrencyParameterObject formulaParameterObject
        , CustomGridColumnObject customGridColumnObject)
    {
        return ResolveCurrencySavedValue(userObject, formulaParameterObject
            , (p => p.CustomGridColumnObject == customGridColumnObject)
            , SavedValueOwnerType.CustomGridColumn);
    }

    public static ModelKey<TickerBaseObject> ResolveTickerFromGridColumn(UserObject userObject, TickerParameterObject formulaParameterObject
        , CustomGridColumnObject customGridColumnObject)
    {
        return ResolveTickerSavedValue(userObject, formulaParameterObject
            , (p => p.CustomGridColumnObject == customGridColumnObject)
            , SavedValueOwnerType.CustomGridColumn);
    }

    public static bool ResolveAnyFromGridColumn(UserObject userObject, ParameterObject formulaParameterObject
        , CustomGridColumnObject customGridColumnObject, out SavedValueObject valueObject)
    {
        // The column goes into both the setter and the filter. If the two lambdas named different
        // properties, each call would add a fresh record, because the new one would never match
        // the filter.
        return BindSavedValue(userObject, formulaParameterObject
            , (p => p.CustomGridColumnObject = customGridColumnObject)
            , (p => p.CustomGridColumnObject == customGridColumnObject)
            , SavedValueOwnerType.CustomGridColumn
            , out valueObject);
    }

    /// <summary>
    /// Output field lookups compare OutputFieldFormulaObject and require the OutputFieldFormula
    /// tag, in the same shape as the other owner groups.
    /// </summary>
    public static bool ResolveBoolFromOutputField(UserObject userObject, BoolParameterObject formulaParameterObject
        , OutputFieldFormulaObject outputFieldFormulaObject)
    {
        return ResolveBoolSavedValue(userObject, formulaParameterObject
            , (p => p.OutputFieldFormulaObject == outputFieldFormulaObject)
            , SavedValueOwnerType.OutputFieldFormula);
    }

    public static int ResolveIntegerFromOutputField(UserObject userObject, IntegerParameterObject formulaParameterObject
        , OutputFieldFormulaObject outputFieldFormulaObject)
    {
        // Returns the saved int for this output field, or DefaultValue when the user has no
        // matching record.
        return ResolveIntegerSavedValue(userObject, formulaParameterObject
            , (p => p.OutputFieldFormulaObject == outputFieldFormulaObject)
            , SavedValueOwnerType.OutputFieldFormula);
    }

    public static double ResolveDoubleFromOutputField(UserObject userObject, DoubleParameterObject formulaParameterObject
        , OutputFieldFormulaObject outputFieldFormulaObject)
    {
        return ResolveDoubleSavedValue(userObject, formulaParameterObject
            , (p => p.OutputFieldFormulaObject == outputFieldFormulaObject)
            , SavedValueOwnerType.OutputFieldFormula);
    }

    public static decimal ResolveDecimalFromOutputField(UserObject userObject, DecimalParameterObject formulaParameterObject
        , OutputFieldFormulaObject outputFieldFormulaObject)
    {
        return ResolveDecimalSavedValue(userObject, formulaParameterObject
            , (p => p.OutputFieldFormulaObject == outputFieldFormulaObject)
            , SavedValueOwnerType.OutputFieldFormula);
    }

    public static string ResolveStringFromOutputField(UserObject userObject, StringParameterObject formulaParameterObject
        , OutputFieldFormulaObject outputFieldFormulaObject)
    {
        return ResolveStringSavedValue(userObject, formulaParameterObject
            , (p => p.OutputFieldFormulaObject == outputFieldFormulaObject)
            , SavedValueOwnerType.OutputFieldFormula);
    }

    public static DateTime ResolveDateTimeFromOutputField(UserObject userObject, DateTimeParameterObject formulaParameterObject
        , OutputFieldFormulaObject outputFieldFormulaObject)
    {
        return ResolveDateTimeSavedValue(userObject, formulaParameterObject
            , (p => p.OutputFieldFormulaObject == outputFieldFormulaObject)
            , SavedValueOwnerType.OutputFieldFormula);
    }

    public static ModelKey<AccountObject> ResolveAccountFromOutputField(UserObject userObject, AccountParameterObject formulaParameterObject
        , OutputFieldFormulaObject outputFieldFormulaObject)
    {
        // Account key for the output field, falling back to DefaultValue when the record holds no
        // account.
        return ResolveAccountSavedValue(userObject, formulaParameterObject
            , (p => p.OutputFieldFormulaObject == outputFieldFormulaObject)
            , SavedValueOwnerType.OutputFieldFormula);
    }

    public static ModelKey<WatchListObject> ResolveWatchListFromOutputField(UserObject userObject, WatchListParameterObject formulaParameterObject
        , OutputFieldFormulaObject outputFieldFormulaObject)
    {
        return ResolveWatchListSavedValue(userObject, formulaParameterObject
            , (p => p.OutputFieldFormulaObject == outputFieldFormulaObject)
            , SavedValueOwnerType.OutputFieldFormula);
    }

    public static ModelKey<TradeGroupObject> ResolveTradeGroupFromOutputField(UserObject userObject, TradeGroupParameterObject formulaParameterObject
        , OutputFieldFormulaObject outputFieldFormulaObject)
    {
        return ResolveTradeGroupSavedValue(userObject, formulaParameterObject
            , (p => p.OutputFieldFormulaObject == outputFieldFormulaObject)
            , SavedValueOwnerType.OutputFieldFormula);
    }

    public static ModelKey<TradeGroupObject>[] ResolveTradeGroupsFromOutputField(UserObject userObject, TradeGroupsParameterObject formulaParameterObject
        , OutputFieldFormulaObject outputFieldFormulaObject)
    {
        return ResolveTradeGroupsSavedValue(userObject, formulaParameterObject
            , (p => p.OutputFieldFormulaObject == outputFieldFormulaObject)
            , SavedValueOwnerType.OutputFieldFormula);
    }

    public static ModelKey<TradeGroupUnionObject> ResolveTradeGroupUnionFromOutputField(UserObject userObject, TradeGroupUnionParameterObject formulaParameterObject
        , OutputFieldFormulaObject outputFieldFormulaObject)
    {
        return ResolveTradeGroupUnionSavedValue(userObject, formulaParameterObject
            , (p => p.OutputFieldFormulaObject == outputFieldFormulaObject)
            , SavedValueOwnerType.OutputFieldFormula);
    }

    public static ModelKey<TradeGroupUnionObject>[] ResolveTradeGroupUnionsFromOutputField(UserObject userObject, TradeGroupUnionsParameterObject formulaParameterObject
        , OutputFieldFormulaObject outputFieldFormulaObject)
    {
        return ResolveTradeGroupUnionsSavedValue(userObject, formulaParameterObject
            , (p => p.OutputFieldFormulaObject == outputFieldFormulaObject)
            , SavedValueOwnerType.OutputFieldFormula);
    }

    public static ModelKey<CurrencyObject> ResolveCurrencyFromOutputField(UserObject userObject, CurrencyParameterObject formulaParameterObject
        , OutputFieldFormulaObject outputFieldFormulaObject)
    {
        return ResolveCurrencySavedValue(userObject, formulaParameterObject
            , (p => p.OutputFieldFormulaObject == outputFieldFormulaObject)
            , SavedValueOwnerType.OutputFieldFormula);
    }

    public static ModelKey<TickerBaseObject> ResolveTickerFromOutputField(UserObject userObject, TickerParameterObject formulaParameterObject
        , OutputFieldFormulaObject outputFieldFormulaObject)
    {
        return ResolveTickerSavedValue(userObject, formulaParameterObject
            , (p => p.OutputFieldFormulaObject == outputFieldFormulaObject)
            , SavedValueOwnerType.OutputFieldFormula);
    }

    public static bool ResolveAnyFromOutputField(UserObject userObject, ParameterObject formulaParameterObject
        , OutputFieldFormulaObject outputFieldFormulaObject, out SavedValueObject valueObject)
    {
        // Find-or-create for output fields. A false result means the returned record was just
        // added to the parameter's list with this output field as owner.
        return BindSavedValue(userObject, formulaParameterObject
            , (p => p.OutputFieldFormulaObject = outputFieldFormulaObject)
            , (p => p.OutputFieldFormulaObject == outputFieldFormulaObject)
            , SavedValueOwnerType.OutputFieldFormula
            , out valueObject);
    }

    /// <summary>
    /// Trade expense lookups compare TradeExpenseFormulaObject and require the TradeExpenseFormula
    /// tag, in the same read-only shape as the other groups.
    /// </summary>
    public static bool ResolveBoolFromTradeExpense(UserObject userObject, BoolParameterObject formulaParameterObject
        , TradeExpenseFormulaObject tradeExpenseFormulaObject)
    {
        return ResolveBoolSavedValue(userObject, formulaParameterObject
            , (p => p.TradeExpenseFormulaObject == tradeExpenseFormulaObject)
            , SavedValueOwnerType.TradeExpenseFormula);
    }

    public static int ResolveIntegerFromTradeExpense(UserObject userObject, IntegerParameterObject formulaParameterObject
        , TradeExpenseFormulaObject tradeExpenseFormulaObject)
    {
        // Returns the expense formula's saved int for this user, or DefaultValue when no record
        // matches.
        return ResolveIntegerSavedValue(userObject, formulaParameterObject
            , (p => p.TradeExpenseFormulaObject == tradeExpenseFormulaObject)
            , SavedValueOwnerType.TradeExpenseFormula);
    }

    public static double ResolveDoubleFromTradeExpense(UserObject userObject, DoubleParameterObject formulaParameterObject
        , TradeExpenseFormulaObject tradeExpenseFormulaObject)
    {
        return ResolveDoubleSavedValue(userObject, formulaParameterObject
            , (p => p.TradeExpenseFormulaObject == tradeExpenseFormulaObject)
            , SavedValueOwnerType.TradeExpenseFormula);
    }

    public static decimal ResolveDecimalFromTradeExpense(UserObject userObject, DecimalParameterObject formulaParameterObject
        , TradeExpenseFormulaObject tradeExpenseFormulaObject)
    {
        return ResolveDecimalSavedValue(userObject, formulaParameterObject
            , (p => p.TradeExpenseFormulaObject == tradeExpenseFormulaObject)
            , SavedValueOwnerType.TradeExpenseFormula);
    }

    public static string ResolveStringFromTradeExpense(UserObject userObject, StringParameterObject formulaParameterObject
        , TradeExpenseFormulaObject tradeExpenseFormulaObject)
    {
        return ResolveStringSavedValue(userObject, formulaParameterObject
            , (p => p.TradeExpenseFormulaObject == tradeExpenseFormulaObject)
            , SavedValueOwnerType.TradeExpenseFormula);
    }

    public static DateTime ResolveDateTimeFromTradeExpense(UserObject userObject, DateTimeParameterObject formulaParameterObject
        , TradeExpenseFormulaObject tradeExpenseFormulaObject)
    {
        return ResolveDateTimeSavedValue(userObject, formulaParameterObject
            , (p => p.TradeExpenseFormulaObject == tradeExpenseFormulaObject)
            , SavedValueOwnerType.TradeExpenseFormula);
    }

    public static ModelKey<AccountObject> ResolveAccountFromTradeExpense(UserObject userObject, AccountParameterObject formulaParameterObject
        , TradeExpenseFormulaObject tradeExpenseFormulaObject)
    {
        return ResolveAccountSavedValue(userObject, formulaParameterObject
            , (p => p.TradeExpenseFormulaObject == tradeExpenseFormulaObject)
            , SavedValueOwnerType.TradeExpenseFormula);
    }

    public static ModelKey<WatchListObject> ResolveWatchListFromTradeExpense(UserObject userObject, WatchListParameterObject formulaParameterObject
        , TradeExpenseFormulaObject tradeExpenseFormulaObject)
    {
        return ResolveWatchListSavedValue(userObject, formulaParameterObject
            , (p => p.TradeExpenseFormulaObject == tradeExpenseFormulaObject)
            , SavedValueOwnerType.TradeExpenseFormula);
    }

    public static ModelKey<TradeGroupObject> ResolveTradeGroupFromTradeExpense(UserObject userObject, TradeGroupParameterObject formulaParameterObject
        , TradeExpenseFormulaObject tradeExpenseFormulaObject)
    {
        return ResolveTradeGroupSavedValue(userObject, formulaParameterObject
            , (p => p.TradeExpenseFormulaObject == tradeExpenseFormulaObject)
            , SavedValueOwnerType.TradeExpenseFormula);
    }

    public static ModelKey<TradeGroupObject>[] ResolveTradeGroupsFromTradeExpense(UserObject userObject, TradeGroupsParameterObject formulaParameterObject
        , TradeExpenseFormulaObject tradeExpenseFormulaObject)
    {
        // A saved trade group list for the expense formula is mapped to keys in list order.
        return ResolveTradeGroupsSavedValue(userObject, formulaParameterObject
            , (p => p.TradeExpenseFormulaObject == tradeExpenseFormulaObject)
            , SavedValueOwnerType.TradeExpenseFormula);
    }

    public static ModelKey<TradeGroupUnionObject> ResolveTradeGroupUnionFromTradeExpense(UserObject userObject, TradeGroupUnionParameterObject formulaParameterObject
        , TradeExpenseFormulaObject tradeExpenseFormulaObject)
    {
        return ResolveTradeGroupUnionSavedValue(userObject, formulaParameterObject
            , (p => p.TradeExpenseFormulaObject == tradeExpenseFormulaObject)
            , SavedValueOwnerType.TradeExpenseFormula);
    }

    public static ModelKey<TradeGroupUnionObject>[] ResolveTradeGroupUnionsFromTradeExpense(UserObject userObject, TradeGroupUnionsParameterObject formulaParameterObject
        , TradeExpenseFormulaObject tradeExpenseFormulaObject)
    {
        return ResolveTradeGroupUnionsSavedValue(userObject, formulaParameterObject
            , (p => p.TradeExpenseFormulaObject == tradeExpenseFormulaObject)
            , SavedValueOwnerType.TradeExpenseFormula);
    }

    public static ModelKey<CurrencyObject> ResolveCurrencyFromTradeExpense(UserObject userObject, CurrencyParameterObject formulaParameterObject
        , TradeExpenseFormulaObject tradeExpenseFormulaObject)
    {
        return ResolveCurrencySavedValue(userObject, formulaParameterObject
            , (p => p.TradeExpenseFormulaObject == tradeExpenseFormulaObject)
            , SavedValueOwnerType.TradeExpenseFormula);
    }

    public static ModelKey<TickerBaseObject> ResolveTickerFromTradeExpense(UserObject userObject, TickerParameterObject formulaParameterObject
        , TradeExpenseFormulaObject tradeExpenseFormulaObject)
    {
        return ResolveTickerSavedValue(userObject, formulaParameterObject
            , (p => p.TradeExpenseFormulaObject == tradeExpenseFormulaObject)
            , SavedValueOwnerType.TradeExpenseFormula);
    }

    public static bool ResolveAnyFromTradeExpense(UserObject userObject, ParameterObject formulaParameterObject
        , TradeExpenseFormulaObject tradeExpenseFormulaObject, out SavedValueObject valueObject)
    {
        // Find-or-create for trade expense formulas. The setter and the filter both use
        // TradeExpenseFormulaObject, so repeated calls reuse one record per user and formula.
        return BindSavedValue(userObject, formulaParameterObject
            , (p => p.TradeExpenseFormulaObject = tradeExpenseFormulaObject)
            , (p => p.TradeExpenseFormulaObject == tradeExpenseFormulaObject)
            , SavedValueOwnerType.TradeExpenseFormula
            , out valueObject);
    }

    /// <summary>
    /// Public entry used by every ResolveAny method. Other callers may pass their own setter and
    /// filter, as long as the setter makes a new record satisfy the filter. It maps the parameter's
    /// runtime type to its typed record list and hands the rest to TryGetSavedValue; true means
    /// found, false means created and added.
    /// </summary>
    public static bool BindSavedValue(UserObject userObject, ParameterObject formulaParameterObject
        , Action<SavedValueObject> ownerSetter, Func<SavedValueObject, bool> ownerFilter
        , SavedValueOwnerType savedValueOwnerType, out SavedValueObject valueObject)
    {
        // Type patterns are tried from top to bottom. A null parameter matches none of them and
        // reaches the default branch, where calling GetType on it throws NullReferenceException
        // instead of the formatted exception.
        switch (formulaParameterObject)
        {
            case IntegerParameterObject integerParameterObject:
                // Integer parameters search IntegerSavedValueObjects. T becomes that list's
                // element type, which is what Activator builds when nothing matches.
                return TryGetSavedValue(integerParameterObject.IntegerSavedValueObjects, userObject, formulaParameterObject
                    , ownerSetter, ownerFilter, savedValueOwnerType, out valueObject);
            case DoubleParameterObject doubleParameterObject:
                return TryGetSavedValue(doubleParameterObject.DoubleSavedValueObjects, userObject, formulaParameterObject
                    , ownerSetter, ownerFilter, savedValueOwnerType, out valueObject);
            case DecimalParameterObject decimalParameterObject:
                return TryGetSavedValue(decimalParameterObject.DecimalSavedValueObjects, userObject, formulaParameterObject
                    , ownerSetter, ownerFilter, savedValueOwnerType, out valueObject);
            case StringParameterObject stringParameterObject:
                return TryGetSavedValue(stringParameterObject.StringSavedValueObjects, userObject, formulaParameterObject
                    , ownerSetter, ownerFilter, savedValueOwnerType, out valueObject);
            case BoolParameterObject boolParameterObject:
                return TryGetSavedValue(boolParameterObject.BoolSavedValueObjects, userObject, formulaParameterObject
                    , ownerSetter, ownerFilter, savedValueOwnerType, out valueObject);
            case DateTimeParameterObject dateTimeParameterObject:
                return TryGetSavedValue(dateTimeParameterObject.DateTimeSavedValueObjects, userObject, formulaParameterObject
                    , ownerSetter, ownerFilter, savedValueOwnerType, out valueObject);
            case AccountParameterObject accountParameterObject:
                // Key-valued kinds such as accounts go through the same find-or-create path. Which
                // kinds get their parameter link and value filled in on creation is decided in
                // AssignParameterObject.
                return TryGetSavedValue(accountParameterObject.AccountSavedValueObjects, userObject, formulaParameterObject
                    , ownerSetter, ownerFilter, savedValueOwnerType, out valueObject);
            case WatchListParameterObject watchListParameterObject:
                return TryGetSavedValue(watchListParameterObject.WatchListSavedValueObjects, userObject, formulaParameterObject
                    , ownerSetter, ownerFilter, savedValueOwnerType, out valueObject);
            case TradeGroupParameterObject tradeGroupParameterObject:
                return TryGetSavedValue(tradeGroupParameterObject.TradeGroupSavedValueObjects, userObject, formulaParameterObject
                    , ownerSetter, ownerFilter, savedValueOwnerType, out valueObject);
            case TradeGroupsParameterObject tradeGroupsParameterObject:
                // The plural kinds use their own record lists, separate from the single trade
                // group and union lists, so a record bound for one does not satisfy the other.
                return TryGetSavedValue(tradeGroupsParameterObject.TradeGroupsSavedValueObjects, userObject, formulaParameterObject
                    , ownerSetter, ownerFilter, savedValueOwnerType, out valueObject);
            case TradeGroupUnionParameterObject tradeGroupUnionParameterObject:
                return TryGetSavedValue(tradeGroupUnionParameterObject.TradeGroupUnionSavedValueObjects, userObject, formulaParameterObject
                    , ownerSetter, ownerFilter, savedValueOwnerType, out valueObject);
            case TradeGroupUnionsParameterObject tradeGroupUnionsParameterObject:
                return TryGetSavedValue(tradeGroupUnionsParameterObject.TradeGroupUnionsSavedValueObjects, userObject, formulaParameterObject
                    , ownerSetter, ownerFilter, savedValueOwnerType, out valueObject);
            case CurrencyParameterObject currencyParameterObject:
                return TryGetSavedValue(currencyParameterObject.CurrencySavedValueObjects, userObject, formulaParameterObject
                    , ownerSetter, ownerFilter, savedValueOwnerType, out valueObject);
            case TickerParameterObject tickerParameterObject:
                return TryGetSavedValue(tickerParameterObject.TickerSavedValueObjects, userObject, formulaParameterObject
                    , ownerSetter, ownerFilter, savedValueOwnerType, out valueObject);
            default:
                // A parameter kind outside these fourteen cases throws. The message is built from
                // two StringResolver resources and the parameter's runtime type.
                throw new Exception(string.Format(StringResolver.GetString(-997522085), StringResolver.GetString(-997500524), formulaParameterObject.GetType()));
        }
    }

    /// <summary>
    /// Generic core of find-or-create. It returns the first record in list order that matches user,
    /// tag and owner filter. Only when none exists does it build a new T, fill in its owner fields,
    /// add it to the list and return false.
    /// </summary>
    private static bool TryGetSavedValue<T>(IList<T> savedValueObjects, UserObject userObject, ParameterObject formulaParameterObject
      , Action<SavedValueObject> ownerSetter, Func<SavedValueObject, bool> ownerFilter
      , SavedValueOwnerType savedValueOwnerType, out SavedValueObject valueObject) where T : SavedValueObject
    {
        // The query is deferred: Count() walks the list once, and First() below walks it again
        // from the start, returning the earliest match.
        var defaultFilteredSavedValueObjects = GetFilteredSavedValueObjects(userObject, savedValueObjects, ownerFilter, savedValueOwnerType);
        // An empty list and a list with no match for this user, tag and owner both take the create
        // branch.
        if (defaultFilteredSavedValueObjects.Count() == 0)
        {
            // Builds T through a constructor that takes the user's UnitOfWork. If T has no such
            // constructor, Activator throws MissingMethodException.
            var newSavedValueObject = (T)Activator.CreateInstance(typeof(T), userObject.UnitOfWork);
            // Setting the user makes the record pass the UserObject check in
            // GetFilteredSavedValueObjects on later calls.
            newSavedValueObject.UserObject = userObject;
            // The caller's setter binds the owner, such as the grid column or alert, so that
            // ownerFilter matches this record next time.
            ownerSetter(newSavedValueObject);
            // The tag must equal the one filtered on. Otherwise the record would be added but
            // never found, and each call would add another.
            newSavedValueObject.SavedValueOwnerType = savedValueOwnerType;
            // Links the record to its parameter and seeds its Value with the parameter's
            // DefaultValue for the scalar kinds, so a new record reads the same as the no-record
            // default.
            AssignParameterObject(formulaParameterObject, newSavedValueObject);
            // Adding to the parameter's own list makes the record visible to the typed resolvers
            // and to later ResolveAny calls on the same parameter.
            savedValueObjects.Add(newSavedValueObject);
            valueObject = newSavedValueObject;
            // false signals a fresh record, so callers can tell a new binding from an existing
            // one.
            return false;
        }
        // When there are duplicates, the earliest in list order wins and later matches are
        // ignored.
        valueObject = defaultFilteredSavedValueObjects.First();
        return true;
    }

    /// <summary>
    /// Read-only counterpart for bools. It filters BoolSavedValueObjects and returns the first
    /// match's Value, or DefaultValue when nothing matches. No record is created or changed.
    /// </summary>
    public static bool ResolveBoolSavedValue(UserObject userObject, BoolParameterObject formulaParameterObject
         , Func<SavedValueObject, bool> ownerFilter, SavedValueOwnerType savedValueOwnerType)
    {
        var defaultFilteredSavedValueObjects = GetFilteredSavedValueObjects(userObject, formulaParameterObject.BoolSavedValueObjects, ownerFilter, savedValueOwnerType);
        // This test checks whether any record exists, not what it holds. A matching record always
        // overrides the default, whatever its value.
        if (defaultFilteredSavedValueObjects.Count() == 0)
            return formulaParameterObject.DefaultValue;
        return defaultFilteredSavedValueObjects.First().Value;
    }

    public static int ResolveIntegerSavedValue(UserObject userObject, IntegerParameterObject formulaParameterObject
        , Func<SavedValueObject, bool> ownerFilter, SavedValueOwnerType savedValueOwnerType)
    {
        // Same shape for ints. As with all the scalar resolvers, the result comes from the
        // earliest matching record.
        var defaultFilteredSavedValueObjects = GetFilteredSavedValueObjects(userObject, formulaParameterObject.IntegerSavedValueObjects, ownerFilter, savedValueOwnerType);
        if (defaultFilteredSavedValueObjects.Count() == 0)
            return formulaParameterObject.DefaultValue;
        return defaultFilteredSavedValueObjects.First().Value;
    }

    public static double ResolveDoubleSavedValue(UserObject userObject, DoubleParameterObject formulaParameterObject
        , Func<SavedValueObject, bool> ownerFilter, SavedValueOwnerType savedValueOwnerType)
    {
        var defaultFilteredSavedValueObjects = GetFilteredSavedValueObjects(userObject, formulaParameterObject.DoubleSavedValueObjects, ownerFilter, savedValueOwnerType);
        if (defaultFilteredSavedValueObjects.Count() == 0)
            return formulaParameterObject.DefaultValue;
        return defaultFilteredSavedValueObjects.First().Value;
    }

    public static decimal ResolveDecimalSavedValue(UserObject userObject, DecimalParameterObject formulaParameterObject
        , Func<SavedValueObject, bool> ownerFilter, SavedValueOwnerType savedValueOwnerType)
    {
        // Decimal version of the same lookup. After a ResolveAny call has created the record, it
        // returns the seeded DefaultValue until the record is edited.
        var defaultFilteredSavedValueObjects = GetFilteredSavedValueObjects(userObject, formulaParameterObject.DecimalSavedValueObjects, ownerFilter, savedValueOwnerType);
        if (defaultFilteredSavedValueObjects.Count() == 0)
            return formulaParameterObject.DefaultValue;
        return defaultFilteredSavedValueObjects.First().Value;
    }

    public static string ResolveStringSavedValue(UserObject userObject, StringParameterObject formulaParameterObject
        , Func<SavedValueObject, bool> ownerFilter, SavedValueOwnerType savedValueOwnerType)
    {
        var defaultFilteredSavedValueObjects = GetFilteredSavedValueObjects(userObject, formulaParameterObject.StringSavedValueObjects, ownerFilter, savedValueOwnerType);
        if (defaultFilteredSavedValueObjects.Count() == 0)
            return formulaParameterObject.DefaultValue;
        return defaultFilteredSavedValueObjects.First().Value;
    }

    public static DateTime ResolveDateTimeSavedValue(UserObject userObject, DateTimeParameterObject formulaParameterObject
        , Func<SavedValueObject, bool> ownerFilter, SavedValueOwnerType savedValueOwnerType)
    {
        // DateTime version. No check is made on the stored date itself.
        var defaultFilteredSavedValueObjects = GetFilteredSavedValueObjects(userObject, formulaParameterObject.DateTimeSavedValueObjects, ownerFilter, savedValueOwnerType);
        if (defaultFilteredSavedValueObjects.Count() == 0)
            return formulaParameterObject.DefaultValue;
        return defaultFilteredSavedValueObjects.First().Value;
    }

    /// <summary>
    /// Returns the typed key of the stored account rather than the object itself. When nothing is
    /// saved, or the saved record holds no account yet, the default key comes straight from the
    /// parameter.
    /// </summary>
    public static ModelKey<AccountObject> ResolveAccountSavedValue(UserObject userObject, AccountParameterObject formulaParameterObject
        , Func<SavedValueObject, bool> ownerFilter, SavedValueOwnerType savedValueOwnerType)
    {
        var defaultFilteredSavedValueObjects = GetFilteredSavedValueObjects(userObject, formulaParameterObject.AccountSavedValueObjects, ownerFilter, savedValueOwnerType);
        if (defaultFilteredSavedValueObjects.Count() == 0)
            return formulaParameterObject.DefaultValue;
        return defaultFilteredSavedValueObjects.First().Value?.TypeSafeAccountObjectID ?? formulaParameterObject.DefaultValue;
    }

    public static ModelKey<WatchListObject> ResolveWatchListSavedValue(UserObject userObject, WatchListParameterObject formulaParameterObject
        , Func<SavedValueObject, bool> ownerFilter, SavedValueOwnerType savedValueOwnerType)
    {
        var defaultFilteredSavedValueObjects = GetFilteredSavedValueObjects(userObject, formulaParameterObject.WatchListSavedValueObjects, ownerFilter, savedValueOwnerType);
        if (defaultFilteredSavedValueObjects.Count() == 0)
            return formulaParameterObject.DefaultValue;
        // Same fallback as the account resolver: Value?. yields null when the record holds no
        // watch list, and ?? substitutes DefaultValue.
        return defaultFilteredSavedValueObjects.First().Value?.TypeSafeWatchListObjectID ?? formulaParameterObject.DefaultValue;
    }

    public static ModelKey<TradeGroupObject> ResolveTradeGroupSavedValue(UserObject userObject, TradeGroupParameterObject formulaParameterObject
        , Func<SavedValueObject, bool> ownerFilter, SavedValueOwnerType savedValueOwnerType)
    {
        var defaultFilteredSavedValueObjects = GetFilteredSavedValueObjects(userObject, formulaParameterObject.TradeGroupSavedValueObjects, ownerFilter, savedValueOwnerType);
        if (defaultFilteredSavedValueObjects.Count() == 0)
            return formulaParameterObject.DefaultValue;
        return defaultFilteredSavedValueObjects.First().Value?.TypeSafeTradeGroupObjectID ?? formulaParameterObject.DefaultValue;
    }

    public static ModelKey<TradeGroupObject>[] ResolveTradeGroupsSavedValue(UserObject userObject, TradeGroupsParameterObject formulaParameterObject
        , Func<SavedValueObject, bool> ownerFilter, SavedValueOwnerType savedValueOwnerType)
    {
        var defaultFilteredSavedValueObjects = GetFilteredSavedValueObjects(userObject, formulaParameterObject.TradeGroupsSavedValueObjects, ownerFilter, savedValueOwnerType);
        if (defaultFilteredSavedValueObjects.Count() == 0)
            return formulaParameterObject.DefaultValue;
        // Maps each trade group in the saved list to its typed key and keeps the list order. Value
        // is read without ?., so this path expects the saved list to be present.
        return defaultFilteredSavedValueObjects.First().Value.Select(item => item.TypeSafeTradeGroupObjectID).ToArray();
    }

    public static ModelKey<TradeGroupUnionObject> ResolveTradeGroupUnionSavedValue(UserObject userObject, TradeGroupUnionParameterObject formulaParameterObject
        , Func<SavedValueObject, bool> ownerFilter, SavedValueOwnerType savedValueOwnerType)
    {
        var defaultFilteredSavedValueObjects = GetFilteredSavedValueObjects(userObject, formulaParameterObject.TradeGroupUnionSavedValueObjects, ownerFilter, savedValueOwnerType);
        if (defaultFilteredSavedValueObjects.Count() == 0)
            return formulaParameterObject.DefaultValue;
        return defaultFilteredSavedValueObjects.First().Value?.TypeSafeTradeGroupUnionObjectID ?? formulaParameterObject.DefaultValue;
    }

    public static ModelKey<TradeGroupUnionObject>[] ResolveTradeGroupUnionsSavedValue(UserObject userObject, TradeGroupUnionsParameterObject formulaParameterObject
        , Func<SavedValueObject, bool> ownerFilter, SavedValueOwnerType savedValueOwnerType)
    {
        var defaultFilteredSavedValueObjects = GetFilteredSavedValueObjects(userObject, formulaParameterObject.TradeGroupUnionsSavedValueObjects, ownerFilter, savedValueOwnerType);
        if (defaultFilteredSavedValueObjects.Count() == 0)
            return formulaParameterObject.DefaultValue;
        // Same mapping for unions. Two saved unions give a two-element key array in the same
        // order.
        return defaultFilteredSavedValueObjects.First().Value.Select(item => item.TypeSafeTradeGroupUnionObjectID).ToArray();
    }

    public static ModelKey<CurrencyObject> ResolveCurrencySavedValue(UserObject userObject, CurrencyParameterObject formulaParameterObject
        , Func<SavedValueObject, bool> ownerFilter, SavedValueOwnerType savedValueOwnerType)
    {
        var defaultFilteredSavedValueObjects = GetFilteredSavedValueObjects(userObject, formulaParameterObject.CurrencySavedValueObjects, ownerFilter, savedValueOwnerType);
        if (defaultFilteredSavedValueObjects.Count() == 0)
            return formulaParameterObject.DefaultValue;
        return defaultFilteredSavedValueObjects.First().Value?.TypeSafeCurrencyObjectID ?? formulaParameterObject.DefaultValue;
    }

    public static ModelKey<TickerBaseObject> ResolveTickerSavedValue(UserObject userObject, TickerParameterObject formulaParameterObject
         , Func<SavedValueObject, bool> ownerFilter, SavedValueOwnerType savedValueOwnerType)
    {
        var defaultFilteredSavedValueObjects = GetFilteredSavedValueObjects(userObject, formulaParameterObject.TickerSavedValueObjects, ownerFilter, savedValueOwnerType);
        if (defaultFilteredSavedValueObjects.Count() == 0)
            return formulaParameterObject.DefaultValue;
        // Ticker key, with DefaultValue when the record holds no ticker.
        return defaultFilteredSavedValueObjects.First().Value?.TypeSafeTickerBaseObjectID ?? formulaParameterObject.DefaultValue;
    }

    /// <summary>
    /// Shared filter for both the read-only path and the find-or-create path, so both apply the
    /// same matching rule.
    /// </summary>
    private static IEnumerable<T> GetFilteredSavedValueObjects<T>(UserObject userObject, IList<T> savedValueObjects, Func<SavedValueObject, bool> ownerFilter, SavedValueOwnerType savedValueOwnerType) where T : SavedValueObject
    {
        // && short-circuits, so ownerFilter only runs for records that already match the user and
        // the tag. A record for the right user and column but tagged OutputFieldFormula fails the
        // tag test, and ownerFilter is not called for it.
        return savedValueObjects.Where(p => p.UserObject == userObject && p.SavedValueOwnerType == savedValueOwnerType && ownerFilter(p));
    }

    /// <summary>
    /// Called only from the create branch of TryGetSavedValue, after the user, owner and tag are
    /// set.
    /// </summary>
    private static void AssignParameterObject(ParameterObject parameterObject, SavedValueObject savedValueObject)
    {
        // Only the six scalar kinds have a case here. For any other kind no case matches, and the
        // record is left as TryGetSavedValue set it.
        switch (parameterObject)
        {
            case IntegerParameterObject integerParameterObject:
                // The cast works when the collection chosen in BindSavedValue for this kind holds
                // IntegerSavedValueObject records; otherwise it throws InvalidCastException.
                var integerSavedValueObject = (IntegerSavedValueObject)savedValueObject;
                integerSavedValueObject.IntegerParameterObject = integerParameterObject;
                // Seeding Value with DefaultValue keeps results stable. Before the record existed
                // ResolveIntegerSavedValue returned DefaultValue, and afterwards it returns the
                // same number until the record is edited.
                integerSavedValueObject.Value = integerParameterObject.DefaultValue;
                break;
            case DoubleParameterObject doubleParameterObject:
                var doubleSavedValueObject = (DoubleSavedValueObject)savedValueObject;
                doubleSavedValueObject.DoubleParameterObject = doubleParameterObject;
                // The double record starts at the parameter's DefaultValue, matching what the
                // read-only resolver returned before the record existed.
                doubleSavedValueObject.Value = doubleParameterObject.DefaultValue;
                break;
            case DecimalParameterObject decimalParameterObject:
                var decimalSavedValueObject = (DecimalSavedValueObject)savedValueObject;
                decimalSavedValueObject.DecimalParameterObject = decimalParameterObject;
                // The decimal record starts at DefaultValue for the same reason.
                decimalSavedValueObject.Value = decimalParameterObject.DefaultValue;
                break;
            case StringParameterObject stringParameterObject:
                var stringSavedValueObject = (StringSavedValueObject)savedValueObject;
                stringSavedValueObject.StringParameterObject = stringParameterObject;
                // The string record copies DefaultValue, so the string resolver returns the same
                // text before and after creation.
                stringSavedValueObject.Value = stringParameterObject.DefaultValue;
                break;
            case BoolParameterObject boolParameterObject:
                var boolSavedValueObject = (BoolSavedValueObject)savedValueObject;
                boolSavedValueObject.BoolParameterObject = boolParameterObject;
                // The bool record copies DefaultValue, so creating it does not flip the value that
                // readers see.
                boolSavedValueObject.Value = boolParameterObject.DefaultValue;
                break;
            case DateTimeParameterObject dateTimeParameterObject:
                var dateTimeSavedValueObject = (DateTimeSavedValueObject)savedValueObject;
                dateTimeSavedValueObject.DateTimeParameterObject = dateTimeParameterObject;
                // The DateTime record starts at DefaultValue, so readers see the same date before
                // and after creation.
                dateTimeSavedValueObject.Value = dateTimeParameterObject.DefaultValue;
                break;
        }
    }
}
