/*
 * Validates every saved value held by a collection of categorized saved-value builders. The
 * constructor walks each builder's SavedValueObjects and picks a type-specific validator by
 * testing the value's runtime type. It runs that validator through ValidateAndCollect, using the
 * name of the parameter object the value is linked to as the description. The results of those
 * calls are not inspected, so an invalid value does not stop later values from being checked, and
 * all errors accumulate on this instance.
 */
using PortfolioManager.DatabaseModel.Formula;
using System.Collections.Generic;

namespace PortfolioManager.Validation.Validator.DatabaseModel.Formula
{
    public sealed class SavedValueObjectsValidator : ValidatorBase
    {
        public SavedValueObjectsValidator(ICollection<CategorizedValue<SavedValueBuilder>> objects)
        {
            // An empty objects collection, or builders whose SavedValueObjects are empty, produce
            // no errors.
            foreach (CategorizedValue<SavedValueBuilder> item in objects)
            {
                foreach (SavedValueObject savedValueObject in item.Value.SavedValueObjects)
                {
                    // Integer is handled with if/else, and the remaining types use continue to
                    // skip the tests below once one matches; either way, at most one validator
                    // runs per value. A value that matches none of these tests is passed over with
                    // no error recorded.
                    if (savedValueObject is IntegerSavedValueObject)
                    {
                        IntegerSavedValueObject integerSavedValueObject = (IntegerSavedValueObject)savedValueObject;
                        // The description is the linked parameter's Name as it stands, with no
                        // fallback label like the one ParameterObjectValidator builds, so a
                        // nameless parameter yields a null or blank description. A null
                        // IntegerParameterObject would throw here before any validation runs.
                        base.ValidateAndCollect<IntegerSavedValueObject, IntegerSavedValueValidator>(integerSavedValueObject.IntegerParameterObject.Name, integerSavedValueObject, new string[] { "" });
                    }
                    else
                    {
                        // These is tests also match subclasses, so if one listed type derives from
                        // another, the earlier test decides which validator the value gets.
                        if (savedValueObject is DoubleSavedValueObject)
                        {
                            DoubleSavedValueObject doubleSavedValueObject = (DoubleSavedValueObject)savedValueObject;
                            base.ValidateAndCollect<DoubleSavedValueObject, DoubleSavedValueValidator>(doubleSavedValueObject.DoubleParameterObject.Name, doubleSavedValueObject, new string[] { "" });
                            continue;
                        }
                        if (savedValueObject is StringSavedValueObject)
                        {
                            StringSavedValueObject stringSavedValueObject = (StringSavedValueObject)savedValueObject;
                            base.ValidateAndCollect<StringSavedValueObject, StringSavedValueValidator>(stringSavedValueObject.StringParameterObject.Name, stringSavedValueObject, new string[] { "" });
                            continue;
                        }
                        if (savedValueObject is AccountSavedValueObject)
                        {
                            AccountSavedValueObject accountSavedValueObject = (AccountSavedValueObject)savedValueObject;
                            base.ValidateAndCollect<AccountSavedValueObject, AccountSavedValueValidator>(accountSavedValueObject.AccountParameterObject.Name, accountSavedValueObject, new string[] { "" });
                            continue;
                        }
                        if (savedValueObject is WatchListSavedValueObject)
                        {
                            WatchListSavedValueObject watchListSavedValueObject = (WatchListSavedValueObject)savedValueObject;
                            base.ValidateAndCollect<WatchListSavedValueObject, WatchListSavedValueValidator>(watchListSavedValueObject.WatchListParameterObject.Name, watchListSavedValueObject, new string[] { "" });
                            continue;
                        }
                        if (savedValueObject is TradeGroupSavedValueObject)
                        {
                            TradeGroupSavedValueObject tradeGroupSavedValueObject = (TradeGroupSavedValueObject)savedValueObject;
                            base.ValidateAndCollect<TradeGroupSavedValueObject, TradeGroupSavedValueValidator>(tradeGroupSavedValueObject.TradeGroupParameterObject.Name, tradeGroupSavedValueObject, new string[] { "" });
                            continue;
                        }
                        if (savedValueObject is TradeGroupUnionSavedValueObject)
                        {
                            TradeGroupUnionSavedValueObject tradeGroupUnionSavedValueObject = (TradeGroupUnionSavedValueObject)savedValueObject;
                            base.ValidateAndCollect<TradeGroupUnionSavedValueObject, TradeGroupUnionSavedValueValidator>(tradeGroupUnionSavedValueObject.TradeGroupUnionParameterObject.Name, tradeGroupUnionSavedValueObject, new string[] { "" });
                            continue;
                        }
                        if (savedValueObject is CurrencySavedValueObject)
                        {
                            CurrencySavedValueObject currencySavedValueObject = (CurrencySavedValueObject)savedValueObject;
                            base.ValidateAndCollect<CurrencySavedValueObject, CurrencySavedValueObjectValidator>(currencySavedValueObject.CurrencyParameterObject.Name, currencySavedValueObject, new string[] { "" });
                            continue;
                        }
                    }
                }
            }
        }
    }
}
