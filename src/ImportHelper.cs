/*
 * Imports formula and currency objects into a DevExpress XPO unit of work. Each imported object is
 * checked against the database and then against earlier items of the same batch. On a match, the
 * importing model object is pointed at the existing formula or currency through the caller's
 * delegate, and the imported copy is taken off the unit of work's save list so it is not
 * persisted. Matches found in the database also add a warning to the caller's message list. The
 * remaining methods validate formulas and build failure results as the left side of an Either.
 */
using System;
using System.Collections.Generic;
using System.Security;
using PortfolioManager.Core;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Util;
using PortfolioManager.Validation.Validator.DatabaseModel.Formula;
using DevExpress.Xpo;

public static class ImportHelper {
  /// <summary>
  /// Collects errors from the formula's own validator, then from one validator per parameter and
  /// one per include, each of which gets the whole sibling list along with the item being checked;
  /// an empty result means no validator reported anything.
  /// </summary>
  public static Errors CreateFormulaErrors(FormulaObject formulaObject) {
    Errors returnValue = new Errors();

    FormulaObjectValidator formulaObjectValidator = new FormulaObjectValidator(formulaObject, false);
    returnValue.AddErrors(formulaObjectValidator.Errors);

    foreach (ParameterObject parameterObject in formulaObject.ParameterObjects) {
      ParameterObjectValidator validator = new ParameterObjectValidator(formulaObject.ParameterObjects, parameterObject);
      returnValue.AddErrors(validator.Errors);
    }

    foreach (IncludeObject includeObj in formulaObject.IncludeObjects) {
      IncludeObjectValidator includeObjValidator = new IncludeObjectValidator(formulaObject.IncludeObjects, includeObj);
      returnValue.AddErrors(includeObjValidator.Errors);
    }

    return returnValue;
  }

  /// <summary>
  /// f extracts the imported formula from each model object, and updateReference points that object
  /// at the formula to keep. The database is checked first, then names already seen in this batch.
  /// For example, with formulas named A, A, B and none stored, the first A and B are kept, while
  /// the second object is pointed at the first A and its own A is dropped without a warning.
  /// </summary>
  public static void ImportFormulas<T>(UnitOfWork uow, IList<OperationOutcome> messages, IEnumerable<T> modelObjects, Func<T, FormulaObject> f, Action<T, FormulaObject> updateReference) where T : ModelObjectBase {
    Dictionary<string, FormulaObject> dict = new Dictionary<string, FormulaObject>();

    foreach (T current in modelObjects) {
      FormulaObject formulaSource = f(current);
      FormulaObject formulaDb;

      if (FormulaRepository.TryGetFormulaByName(uow, false, formulaSource.Name, out formulaDb)) {
        updateReference(current, formulaDb);
        removeFormulaComponentsFromSaveList(uow, formulaSource);
        string logText = string.Format(StringResolver.GetString(-997495681), formulaDb.Name);
        OperationOutcome msg = new OperationOutcome(MessageType.Warning, logText);
        messages.Add(msg);
        continue;
      }

      // Names are matched with the dictionary's default string comparer, so the match is ordinal
      // and case-sensitive.
      if (dict.TryGetValue(formulaSource.Name, out formulaDb)) {
        updateReference(current, formulaDb);
        removeFormulaComponentsFromSaveList(uow, formulaSource);
      } else {
        dict.Add(formulaSource.Name, formulaSource);
      }
    }
  }

  /// <summary>
  /// The includes and parameters are removed together with the formula; removing only the formula
  /// would leave them on the save list.
  /// </summary>
  private static void removeFormulaComponentsFromSaveList(UnitOfWork uow, FormulaObject formula) {
    uow.RemoveFromSaveList(formula);

    foreach (IncludeObject includeObject in formula.IncludeObjects) {
      uow.RemoveFromSaveList(includeObject);
    }

    foreach (ParameterObject parameterObject in formula.ParameterObjects) {
      uow.RemoveFromSaveList(parameterObject);
    }
  }

  /// <summary>
  /// Works like ImportFormulas, but a currency matches on Name or on Code, checked in this order:
  /// database by name, database by code, batch by name, batch by code. For example, Euro/EUR
  /// followed by Euro2/EUR, with neither stored, keeps the first and points the second at it.
  /// </summary>
  public static void ImportCurrencies<T>(UnitOfWork uow, IList<OperationOutcome> messages, IEnumerable<T> modelObjects, Func<T, CurrencyObject> f, Action<T, CurrencyObject> updateReference) where T : ModelObjectBase {
    Dictionary<string, CurrencyObject> dictByName = new Dictionary<string, CurrencyObject>();
    Dictionary<string, CurrencyObject> dictByCode = new Dictionary<string, CurrencyObject>();

    foreach (T current in modelObjects) {
      CurrencyObject currencySource = f(current);
      CurrencyObject currencyDb;

      if (CurrencySource.TryGetByName(uow, false, currencySource.Name, out currencyDb)) {
        updateReference(current, currencyDb);
        removeCurrencyObjectFromSaveList(uow, currencySource);
        string logText = string.Format(StringResolver.GetString(-997495755), currencyDb.Name);
        OperationOutcome msg = new OperationOutcome(MessageType.Warning, logText);
        messages.Add(msg);
        continue;
      }

      if (CurrencySource.TryGetByCode(uow, false, currencySource.Code, out currencyDb)) {
        updateReference(current, currencyDb);
        removeCurrencyObjectFromSaveList(uow, currencySource);
        string logText = string.Format(StringResolver.GetString(-997495574), currencyDb.Code);
        OperationOutcome msg = new OperationOutcome(MessageType.Warning, logText);
        messages.Add(msg);
        continue;
      }

      if (dictByName.TryGetValue(currencySource.Name, out currencyDb)) {
        updateReference(current, currencyDb);
        removeCurrencyObjectFromSaveList(uow, currencySource);
        continue;
      }

      if (dictByCode.TryGetValue(currencySource.Code, out currencyDb)) {
        updateReference(current, currencyDb);
        removeCurrencyObjectFromSaveList(uow, currencySource);
        continue;
      }

      // Both maps are filled together, and only when neither the name nor the code has been seen,
      // so neither Add can meet an existing key.
      dictByName.Add(currencySource.Name, currencySource);
      dictByCode.Add(currencySource.Code, currencySource);
    }
  }

  /// <summary>
  /// Unlike the formula case, only the currency object itself is removed.
  /// </summary>
  private static void removeCurrencyObjectFromSaveList(UnitOfWork uow, CurrencyObject currencyObject) {
    uow.RemoveFromSaveList(currencyObject);
  }

  /// <summary>
  /// Builds a failure result with a fixed message. The two factories below have the same shape but
  /// carry the exception as the Failure, and the XML variant passes its own first string to
  /// AddError.
  /// </summary>
  public static IPairMapper<Errors, IEnumerable<OperationOutcome>> CreateDefaultError() {
    Errors errors = new Errors();
    errors.AddError(StringResolver.GetString(-997495645), (Failure)StringResolver.GetString(-997495649));
    return Either.Left<Errors, IEnumerable<OperationOutcome>>(errors);
  }

  public static IPairMapper<Errors, IEnumerable<OperationOutcome>> CreateExceptionResult(Exception ex) {
    Errors errors = new Errors();
    errors.AddError(StringResolver.GetString(-997495645), (Failure)ex);
    return Either.Left<Errors, IEnumerable<OperationOutcome>>(errors);
  }

  public static IPairMapper<Errors, IEnumerable<OperationOutcome>> CreateXmlErrorResult(XmlSyntaxException ex) {
    Errors errors = new Errors();
    errors.AddError(StringResolver.GetString(-997495442), (Failure)ex);
    return Either.Left<Errors, IEnumerable<OperationOutcome>>(errors);
  }
}
