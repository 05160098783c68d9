/*
 * Collects validation failures, each filed under a heading message, into an Errors set read once
 * the derived constructor finishes. Derived validators either run FluentValidation validators
 * through ValidateAndCollect, which reuses one instance per validator type from a static
 * thread-safe cache, or add failures directly as text or exceptions. The cache is shared across
 * all validators, so one validator instance serves every caller.
 */
using FluentValidation;
using FluentValidation.Internal;
using FluentValidation.Results;
using PortfolioManager.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace PortfolioManager.Validation.Validator
{
    public abstract class ValidatorBase
    {
        #region Private fields

        /// <summary>
        /// Keyed by validator type; each stored instance is reused by every ValidatorBase, possibly
        /// on several threads at once.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, object> ValidatorDictionaryCache;

        /// <summary>
        /// Created per validator; Errors exposes it only through IReadOnlyErrors.
        /// </summary>
        private readonly Errors _errors;

        #endregion

        #region Constructor

        static ValidatorBase()
        {
            ValidatorBase.ValidatorDictionaryCache = new ConcurrentDictionary<Type, object>();
        }

        protected ValidatorBase()
        {
            this._errors = new Errors();
        }

        #endregion

        #region Public properties

        public IReadOnlyErrors Errors
        {
            get
            {
                return this._errors;
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Runs the cached validator and records each failure under errorMessage. With rule set
        /// names given, only the rules of those rule sets run; the names are joined by newlines into
        /// one argument. Returns true when no rule failed.
        /// </summary>
        protected bool ValidateAndCollect<ObjectT, ValidatorT>(string errorMessage, ObjectT objectT, params string[] propertyNames)
            where ValidatorT : IValidator<ObjectT>, new()
        {
            var validator = ValidatorBase.GetValidator<ObjectT, ValidatorT>();
            // Casting null to IValidatorSelector selects the Validate overload that takes a
            // selector plus a rule set string.
            var validationResult = propertyNames.Length > 0
                ? validator.Validate(objectT, (IValidatorSelector)null, string.Join("\n", propertyNames))
                : validator.Validate(objectT);

            // Failures are recorded before returning, so a false result always comes with at least
            // one error under errorMessage.
            this.AddValidationResult(errorMessage, validationResult);

            return validationResult.IsValid;
        }

        private static IValidator<ObjectT> GetValidator<ObjectT, ValidatorT>()
            where ValidatorT : IValidator<ObjectT>, new()
        {
            // Under a race GetOrAdd may build more than one ValidatorT, but only one is stored and
            // returned to all callers.
            return (IValidator<ObjectT>)ValidatorBase.ValidatorDictionaryCache.GetOrAdd(typeof(ValidatorT), type => new ValidatorT());
        }

        #endregion

        #region Protected methods

        protected void AddValidationResult(string errorMessage, ValidationResult validationResult)
        {
            // Each failure becomes a separate entry under the same heading; only its message text
            // is kept, not the property it concerns.
            foreach (var validationFailure in validationResult.Errors)
            {
                this.AddError(errorMessage, validationFailure.ErrorMessage);
            }
        }

        protected void AddValidationResults(Dictionary<string, ValidationResult> validationResultsDictionary)
        {
            // Each key serves as the heading for the failures of its result.
            foreach (var validationResultKeyValuePair in validationResultsDictionary)
            {
                this.AddValidationResult(validationResultKeyValuePair.Key, validationResultKeyValuePair.Value);
            }
        }

        protected void AddErrors(IReadOnlyErrors errors)
        {
            this._errors.AddErrors(errors);
        }

        /// <summary>
        /// Wraps the text in a Failure; validators here reuse one heading for all failures of one
        /// object, so entries group by object.
        /// </summary>
        protected void AddError(string errorMessage, string info)
        {
            this._errors.AddError(errorMessage, new Failure(info));
        }

        protected void AddError(string errorMessage, Exception exception)
        {
            this._errors.AddError(errorMessage, new Failure(exception));
        }

        #endregion
    }
}
