/*
 * Checks one formula parameter against the list of parameters it belongs to, recording errors
 * through the ValidatorBase helpers. Each constructor routes the parameter to the private Validate
 * method for its concrete type. That method builds a description for error messages and runs the
 * type-specific validator through ValidateAndCollect. Only when that call returns true does it
 * check that no other entry in the list shares the parameter's name. The list is only read, and
 * only by that name check, and all validation happens inside the constructor, so errors are
 * recorded by the time the object exists.
 */
using PortfolioManager.DatabaseModel.Formula;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace PortfolioManager.Validation.Validator.DatabaseModel.Formula
{
    public sealed class ParameterObjectValidator : ValidatorBase
    {
        /// <summary>
        /// The typed overloads are chosen at compile time when the caller's reference already has
        /// the concrete parameter type, and each forwards straight to the matching Validate method
        /// with no runtime type test.
        /// </summary>
        public ParameterObjectValidator(IEnumerable<ParameterObject> objects, IntegerParameterObject o)
        {
            this.ValidateInteger(objects, o);
        }

        public ParameterObjectValidator(IEnumerable<ParameterObject> objects, StringParameterObject o)
        {
            this.ValidateString(objects, o);
        }

        public ParameterObjectValidator(IEnumerable<ParameterObject> objects, DateTimeParameterObject o)
        {
            this.ValidateDateTime(objects, o);
        }

        public ParameterObjectValidator(IEnumerable<ParameterObject> objects, DoubleParameterObject o)
        {
            this.ValidateDouble(objects, o);
        }

        public ParameterObjectValidator(IEnumerable<ParameterObject> objects, DecimalParameterObject o)
        {
            this.ValidateDecimal(objects, o);
        }

        public ParameterObjectValidator(IEnumerable<ParameterObject> objects, BoolParameterObject o)
        {
            this.ValidateBool(objects, o);
        }

        public ParameterObjectValidator(IEnumerable<ParameterObject> objects, AccountParameterObject o)
        {
            this.ValidateAccount(objects, o);
        }

        public ParameterObjectValidator(IEnumerable<ParameterObject> objects, WatchListParameterObject o)
        {
            this.ValidateWatchList(objects, o);
        }

        public ParameterObjectValidator(IEnumerable<ParameterObject> objects, TradeGroupParameterObject o)
        {
            this.ValidateTradeGroup(objects, o);
        }

        public ParameterObjectValidator(IEnumerable<ParameterObject> objects, TradeGroupsParameterObject o)
        {
            this.ValidateTradeGroups(objects, o);
        }

        public ParameterObjectValidator(IEnumerable<ParameterObject> objects, TradeGroupUnionParameterObject o)
        {
            this.ValidateTradeGroupUnion(objects, o);
        }

        public ParameterObjectValidator(IEnumerable<ParameterObject> objects, TradeGroupUnionsParameterObject o)
        {
            this.ValidateTradeGroupUnions(objects, o);
        }

        public ParameterObjectValidator(IEnumerable<ParameterObject> objects, CurrencyParameterObject o)
        {
            this.ValidateCurrency(objects, o);
        }

        public ParameterObjectValidator(IEnumerable<ParameterObject> objects, TickerParameterObject o)
        {
            this.ValidateTicker(objects, o);
        }

        /// <summary>
        /// This overload serves callers that hold only a ParameterObject reference. It tests the
        /// runtime type against each supported parameter class and hands off to the same Validate
        /// method the typed overload would use. It returns right after the call, so exactly one
        /// validation runs.
        /// </summary>
        public ParameterObjectValidator(IEnumerable<ParameterObject> objects, ParameterObject o)
        {
            // The is tests also succeed for derived classes, so the first test in this order that
            // matches decides which validator runs; a more specific type must stay ahead of any
            // listed type it derives from.
            if (o is IntegerParameterObject)
            {
                this.ValidateInteger(objects, (IntegerParameterObject)o);
                return;
            }
            if (o is StringParameterObject)
            {
                this.ValidateString(objects, (StringParameterObject)o);
                return;
            }
            if (o is DateTimeParameterObject)
            {
                this.ValidateDateTime(objects, (DateTimeParameterObject)o);
                return;
            }
            if (o is DoubleParameterObject)
            {
                this.ValidateDouble(objects, (DoubleParameterObject)o);
                return;
            }
            if (o is DecimalParameterObject)
            {
                this.ValidateDecimal(objects, (DecimalParameterObject)o);
                return;
            }
            if (o is BoolParameterObject)
            {
                this.ValidateBool(objects, (BoolParameterObject)o);
                return;
            }
            if (o is AccountParameterObject)
            {
                this.ValidateAccount(objects, (AccountParameterObject)o);
                return;
            }
            if (o is WatchListParameterObject)
            {
                this.ValidateWatchList(objects, (WatchListParameterObject)o);
                return;
            }
            if (o is TradeGroupParameterObject)
            {
                this.ValidateTradeGroup(objects, (TradeGroupParameterObject)o);
                return;
            }
            if (o is TradeGroupsParameterObject)
            {
                this.ValidateTradeGroups(objects, (TradeGroupsParameterObject)o);
                return;
            }
            if (o is TradeGroupUnionParameterObject)
            {
                this.ValidateTradeGroupUnion(objects, (TradeGroupUnionParameterObject)o);
                return;
            }
            if (o is TradeGroupUnionsParameterObject)
            {
                this.ValidateTradeGroupUnions(objects, (TradeGroupUnionsParameterObject)o);
                return;
            }
            if (o is CurrencyParameterObject)
            {
                this.ValidateCurrency(objects, (CurrencyParameterObject)o);
                return;
            }
            if (o is TickerParameterObject)
            {
                this.ValidateTicker(objects, (TickerParameterObject)o);
                return;
            }
            // This is reached when o has a type that none of the tests above cover, such as a new
            // ParameterObject subclass. A null o also fails every is test and lands here, where
            // o.GetType() throws a NullReferenceException instead of raising this message.
            throw new Exception("Uncovered object type: " + o.GetType());
        }

        /// <summary>
        /// Every Validate method below follows this same shape: a description naming the parameter,
        /// the type-specific validator run through ValidateAndCollect, then the duplicate-name
        /// check. That check runs only when validation returned true, so a parameter already
        /// reported invalid gets no second error for its name.
        /// </summary>
        private void ValidateTicker(IEnumerable<ParameterObject> objects, TickerParameterObject parameter)
        {
            // A null, empty or whitespace-only Name falls back to a generic label. For example,
            // Name "ES" yields "Parameter ES of type Ticker", while null, "" or "  " yields
            // "Ticker parameter".
            string text = (string.IsNullOrWhiteSpace(parameter.Name) ? "Ticker parameter" : string.Format("Parameter {0} of type Ticker", parameter.Name));
            if (base.ValidateAndCollect<TickerParameterObject, TickerParameterValidator>(text, parameter, new string[] { "" }))
            {
                this.CheckDuplicateName(text, objects, parameter);
            }
        }

        private void ValidateCurrency(IEnumerable<ParameterObject> objects, CurrencyParameterObject parameter)
        {
            string text = (string.IsNullOrWhiteSpace(parameter.Name) ? "Currency parameter" : string.Format("Parameter {0} of type Currency", parameter.Name));
            if (base.ValidateAndCollect<CurrencyParameterObject, CurrencyParameterValidator>(text, parameter, new string[] { "" }))
            {
                this.CheckDuplicateName(text, objects, parameter);
            }
        }

        /// <summary>
        /// The named form of this description reads "of type TradeGroupUnion", the same text as the
        /// single trade group union parameter below, so messages for the two types differ only in
        /// their unnamed form.
        /// </summary>
        private void ValidateTradeGroupUnions(IEnumerable<ParameterObject> objects, TradeGroupUnionsParameterObject parameter)
        {
            string text = (string.IsNullOrWhiteSpace(parameter.Name) ? "Trade group unions parameter" : string.Format("Parameter {0} of type TradeGroupUnion", parameter.Name));
            if (base.ValidateAndCollect<TradeGroupUnionsParameterObject, TradeGroupUnionsParameterValidator>(text, parameter, new string[] { "" }))
            {
                this.CheckDuplicateName(text, objects, parameter);
            }
        }

        private void ValidateTradeGroupUnion(IEnumerable<ParameterObject> objects, TradeGroupUnionParameterObject parameter)
        {
            string text = (string.IsNullOrWhiteSpace(parameter.Name) ? "Trade group union parameter" : string.Format("Parameter {0} of type TradeGroupUnion", parameter.Name));
            if (base.ValidateAndCollect<TradeGroupUnionParameterObject, TradeGroupUnionParameterValidator>(text, parameter, new string[] { "" }))
            {
                this.CheckDuplicateName(text, objects, parameter);
            }
        }

        /// <summary>
        /// As with the unions case above, the named form says "of type TradeGroup", the same text
        /// the single trade group parameter uses.
        /// </summary>
        private void ValidateTradeGroups(IEnumerable<ParameterObject> objects, TradeGroupsParameterObject parameter)
        {
            string text = (string.IsNullOrWhiteSpace(parameter.Name) ? "Trade groups parameter" : string.Format("Parameter {0} of type TradeGroup", parameter.Name));
            if (base.ValidateAndCollect<TradeGroupsParameterObject, TradeGroupsParameterValidator>(text, parameter, new string[] { "" }))
            {
                this.CheckDuplicateName(text, objects, parameter);
            }
        }

        private void ValidateTradeGroup(IEnumerable<ParameterObject> objects, TradeGroupParameterObject parameter)
        {
            string text = (string.IsNullOrWhiteSpace(parameter.Name) ? "Trade group parameter" : string.Format("Parameter {0} of type TradeGroup", parameter.Name));
            if (base.ValidateAndCollect<TradeGroupParameterObject, TradeGroupParameterValidator>(text, parameter, new string[] { "" }))
            {
                this.CheckDuplicateName(text, objects, parameter);
            }
        }

        private void ValidateWatchList(IEnumerable<ParameterObject> objects, WatchListParameterObject parameter)
        {
            string text = (string.IsNullOrWhiteSpace(parameter.Name) ? "Watch list parameter" : string.Format("Parameter {0} of type WatchList", parameter.Name));
            if (base.ValidateAndCollect<WatchListParameterObject, WatchListParameterValidator>(text, parameter, new string[] { "" }))
            {
                this.CheckDuplicateName(text, objects, parameter);
            }
        }

        private void ValidateAccount(IEnumerable<ParameterObject> objects, AccountParameterObject parameter)
        {
            string text = (string.IsNullOrWhiteSpace(parameter.Name) ? "Account parameter" : string.Format("Parameter {0} of type Account", parameter.Name));
            if (base.ValidateAndCollect<AccountParameterObject, AccountParameterValidator>(text, parameter, new string[] { "" }))
            {
                this.CheckDuplicateName(text, objects, parameter);
            }
        }

        private void ValidateBool(IEnumerable<ParameterObject> objects, BoolParameterObject parameter)
        {
            string text = (string.IsNullOrWhiteSpace(parameter.Name) ? "Boolean parameter" : string.Format("Parameter {0} of type Boolean", parameter.Name));
            if (base.ValidateAndCollect<BoolParameterObject, BoolParameterValidator>(text, parameter, new string[] { "" }))
            {
                this.CheckDuplicateName(text, objects, parameter);
            }
        }

        private void ValidateDecimal(IEnumerable<ParameterObject> objects, DecimalParameterObject parameter)
        {
            string text = (string.IsNullOrWhiteSpace(parameter.Name) ? "Decimal parameter" : string.Format("Parameter {0} of type Decimal", parameter.Name));
            if (base.ValidateAndCollect<DecimalParameterObject, DecimalParameterValidator>(text, parameter, new string[] { "" }))
            {
                this.CheckDuplicateName(text, objects, parameter);
            }
        }

        private void ValidateDouble(IEnumerable<ParameterObject> objects, DoubleParameterObject parameter)
        {
            string text = (string.IsNullOrWhiteSpace(parameter.Name) ? "Double parameter" : string.Format("Parameter {0} of type Double", parameter.Name));
            if (base.ValidateAndCollect<DoubleParameterObject, DoubleParameterValidator>(text, parameter, new string[] { "" }))
            {
                this.CheckDuplicateName(text, objects, parameter);
            }
        }

        private void ValidateDateTime(IEnumerable<ParameterObject> objects, DateTimeParameterObject parameter)
        {
            string text = (string.IsNullOrWhiteSpace(parameter.Name) ? "DateTime parameter" : string.Format("Parameter {0} of type DateTime", parameter.Name));
            if (base.ValidateAndCollect<DateTimeParameterObject, DateTimeParameterValidator>(text, parameter, new string[] { "" }))
            {
                this.CheckDuplicateName(text, objects, parameter);
            }
        }

        private void ValidateString(IEnumerable<ParameterObject> objects, StringParameterObject parameter)
        {
            string text = (string.IsNullOrWhiteSpace(parameter.Name) ? "String parameter" : string.Format("Parameter {0} of type String", parameter.Name));
            if (base.ValidateAndCollect<StringParameterObject, StringParameterValidator>(text, parameter, new string[] { "" }))
            {
                this.CheckDuplicateName(text, objects, parameter);
            }
        }

        private void ValidateInteger(IEnumerable<ParameterObject> objects, IntegerParameterObject parameter)
        {
            string text = (string.IsNullOrWhiteSpace(parameter.Name) ? "Integer parameter" : string.Format("Parameter {0} of type Integer", parameter.Name));
            if (base.ValidateAndCollect<IntegerParameterObject, IntegerParameterValidator>(text, parameter, new string[] { "" }))
            {
                this.CheckDuplicateName(text, objects, parameter);
            }
        }

        /// <summary>
        /// Adds a single error under description when any other entry of objects has exactly the
        /// same Name. The w != o test excludes o itself, so a list that contains o does not make o
        /// its own duplicate. When two parameters A and B share a name, validating A finds B and
        /// validating B finds A, so each of them gets its own error.
        /// </summary>
        private void CheckDuplicateName(string description, IEnumerable<ParameterObject> objects, ParameterObject o)
        {
            // Name is compared with string ==, which is ordinal and case-sensitive: "Rate" and
            // "rate" do not clash, but two parameters whose Names are both null do. Any stops at
            // the first match, so however many duplicates exist, at most one error is added here.
            if (objects.Any((ParameterObject w) => w.Name == o.Name && w != o))
            {
                base.AddError(description, "Another parameter with the same name is already defined");
            }
        }
    }
}
