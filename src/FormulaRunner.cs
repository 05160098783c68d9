/*
 * Compiles a formula's code together with its included snippets and runs it in a FormulaEngine
 * whose variables come from the formula's parameters. Set builds the engine once with statement
 * and recursion limits from the developer settings, registers three enum types and every function
 * in FunctionRegistry, and seeds each parameter with its default value. An Apply* call can then
 * resolve the same parameters again from a context object, and the resolved values replace the
 * defaults under the same names. Evaluate adds the domain's default values and any per-call
 * variables, runs the merged code through RequestHelper.Execute, and afterwards removes only the
 * per-call variables. The engine's temporary variables therefore carry over from one Evaluate call
 * to the next.
 */
using PortfolioManager.BusinessModel;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.Formula;
using PortfolioManager.Formula.Parameter;
using PortfolioManager.TickerDataUtil;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Each instance owns one engine, whose temporary variables build up across calls, so one runner
/// serves one formula and is used for one sequence of apply-and-evaluate calls at a time.
/// </summary>
public sealed class FormulaRunner {
	/// <summary>
	/// Holds the include code followed by the formula body, as built by Merge. This merged text is
	/// what Evaluate runs, so the includes are part of the same script and not separate programs.
	/// </summary>
	string code;
	/// <summary>
	/// Created once in Set and kept for the runner's life. Functions, enum types, seeded defaults,
	/// values from SetParameter and Apply* results all live in this engine.
	/// </summary>
	FormulaEngine interpreter;

	/// <summary>
	/// Every Apply* method reads Session.UserObject from this state when it resolves parameters.
	/// The same state is also passed to each registered function when Set creates it.
	/// </summary>
	private PortfolioManager.BusinessModel.IBusinessModelState BusinessModelState;
	/// <summary>
	/// Evaluate passes this entry to DomainCatalog.GetDefaultValues on each call to get the
	/// domain's default variables.
	/// </summary>
	private DomainEntryBase domainEntry;
	/// <summary>
	/// Kept after construction so each Apply* method can resolve the same parameter list again
	/// against a new context object.
	/// </summary>
	private IEnumerable<PortfolioManager.DatabaseModel.Formula.ParameterObject> paramObjects;

	/// <summary>
	/// Looks up the domain entry by obj.DomainKey in the catalog's domain map before Set runs, so
	/// an unknown key fails here and no engine is built. The name, code, parameters and includes
	/// are then taken from the formula object.
	/// </summary>
	public FormulaRunner(IBusinessModelState businessModelState, FormulaObject obj) {
		Set(businessModelState, obj.Name, DomainCatalog.GetInstance().GetDomainsById()[obj.DomainKey], obj.Code, obj.ParameterObjects, obj.IncludeObjects);
	}

	/// <summary>
	/// Takes the domain entry, code, parameters and includes directly, with no catalog lookup.
	/// </summary>
	public FormulaRunner(IBusinessModelState businessModelState, string name, DomainEntryBase domainEntry, string code, IEnumerable<PortfolioManager.DatabaseModel.Formula.ParameterObject> paramObjects, IEnumerable<IncludeObject> includeObjects) {
		Set(businessModelState, name, domainEntry, code, paramObjects, includeObjects);
	}

	public string Name { get; private set; }

	/// <summary>
	/// The order of steps matters. The fields must be set and the code merged first. The engine
	/// must exist before anything is registered on it. The parameter defaults come last, so they go
	/// into the finished engine. Calling Set again would replace the engine and drop every variable
	/// added before.
	/// </summary>
	private void Set(IBusinessModelState businessModelState, string name, DomainEntryBase domainEntry, string code, IEnumerable<PortfolioManager.DatabaseModel.Formula.ParameterObject> paramObjects, IEnumerable<IncludeObject> includeObjects) {
		BusinessModelState = businessModelState;
		Name = name;
		this.domainEntry = domainEntry;
		this.paramObjects = paramObjects;
		// The merge happens once here. Later changes to the include objects do not reach the code
		// this runner executes.
		this.code = Merge(code, includeObjects);

		// The limits on statement iterations and recursion depth come from AppSettingsStore's
		// developer formula settings, and user-defined functions are switched on for formulas.
		interpreter = new FormulaEngine(settings => {
			settings.MaxNumberOfStatementIterations = AppSettingsStore.Instance.DeveloperFormulaSettings.MaxStatements;
			settings.MaxRecursionDepth = AppSettingsStore.Instance.DeveloperFormulaSettings.MaxRecursionDepth;
			settings.EnableUserFunctions = true;
		});

		// These three enum types are added under upper-case names so formula code can reach their
		// values.
		interpreter.AddFunction("TICKERQUOTESTYPE", typeof(TickerQuotesType));
		interpreter.AddFunction("TRADEEXPENSETYPE", typeof(TradeExpenseType));
		interpreter.AddFunction("MARKETTYPE", typeof(MarketType));

		// Each registry entry builds its function with this runner's business model state, so the
		// functions see the same state that the Apply* methods use.
		foreach (var kvp in FunctionRegistry.FunctionInfos) {
			var fxInfo = kvp.Value;
			interpreter.AddFunction(fxInfo.Name, fxInfo.CreateFunction(businessModelState));
		}

		// Seeding the defaults here means Evaluate has a value for every declared parameter even
		// if no Apply* method or SetParameter call follows.
		var dictionary = CreateDlParameters(paramObjects);
		AddGlobalDlParameters(dictionary);
	}

	/// <summary>
	/// Includes are concatenated in enumeration order, each followed by a line break, so the next
	/// include or the formula always starts on a new line.
	/// </summary>
	private static string Merge(string code, IEnumerable<IncludeObject> includeObjects) {
		// Example: includes "A" and "B" with code "C" give "A", newline, "B", newline, "C". With
		// no includes the result equals code unchanged.
		var sb = new StringBuilder();
		foreach (var include in includeObjects) {
			sb.Append(include.Code);
			sb.AppendLine();
		}
		sb.Append(code);
		return sb.ToString();
	}

	/// <summary>
	/// Resolves each parameter from an alert and an issue kind by checking its runtime type against
	/// thirteen parameter classes in a fixed order. The first match calls the matching
	/// AlertFormulaResolver method and moves to the next parameter. If two parameters share a name,
	/// the later one's value overwrites the earlier one in the map.
	/// </summary>
	static Dictionary<string, Object> CreateDlParameters(UserObject user, AlertObject alertObject, ValidationIssueKind issueKind, IEnumerable<PortfolioManager.DatabaseModel.Formula.ParameterObject> paramObjects) {
		var map = new Dictionary<string, object>();
		foreach (var t in paramObjects) {
			// Each type check uses "as" followed by a null test. A parameter matching none of the
			// checks falls through to the throw at the end of the loop.
			var parameterObject = t as BoolParameterObject;
			if (parameterObject != null) {
				map[parameterObject.Name] = AlertFormulaResolver.ResolveBoolFromAlert(user, parameterObject, alertObject, issueKind);
				continue;
			}

			var dateTimeParameterObject = t as DateTimeParameterObject;
			if (dateTimeParameterObject != null) {
				map[dateTimeParameterObject.Name] = AlertFormulaResolver.ResolveDateTimeFromAlert(user, dateTimeParameterObject, alertObject, issueKind);
				continue;
			}

			var stringParameterObject = t as StringParameterObject;
			if (stringParameterObject != null) {
				map[stringParameterObject.Name] = AlertFormulaResolver.ResolveStringFromAlert(user, stringParameterObject, alertObject, issueKind);
				continue;
			}

			var integerParameterObject = t as IntegerParameterObject;
			if (integerParameterObject != null) {
				map[integerParameterObject.Name] = AlertFormulaResolver.ResolveIntegerFromAlert(user, integerParameterObject, alertObject, issueKind);
				continue;
			}

			var doubleParameterObject = t as DoubleParameterObject;
			if (doubleParameterObject != null) {
				map[doubleParameterObject.Name] = AlertFormulaResolver.ResolveDoubleFromAlert(user, doubleParameterObject, alertObject, issueKind);
				continue;
			}

			var decimalParameterObject = t as DecimalParameterObject;
			if (decimalParameterObject != null) {
				map[decimalParameterObject.Name] = AlertFormulaResolver.ResolveDecimalFromAlert(user, decimalParameterObject, alertObject, issueKind);
				continue;
			}

			var accountParameterObject = t as AccountParameterObject;
			if (accountParameterObject != null) {
				map[accountParameterObject.Name] = AlertFormulaResolver.ResolveAccountFromAlert(user, accountParameterObject, alertObject, issueKind);
				continue;
			}

			var watchListParameterObject = t as WatchListParameterObject;
			if (watchListParameterObject != null) {
				map[watchListParameterObject.Name] = AlertFormulaResolver.ResolveWatchListFromAlert(user, watchListParameterObject, alertObject, issueKind);
				continue;
			}

			var tradeGroupParameterObject = t as TradeGroupParameterObject;
			if (tradeGroupParameterObject != null) {
				map[tradeGroupParameterObject.Name] = AlertFormulaResolver.ResolveTradeGroupFromAlert(user, tradeGroupParameterObject, alertObject, issueKind);
				continue;
			}

			var tradeGroupsParameterObject = t as TradeGroupsParameterObject;
			if (tradeGroupsParameterObject != null) {
				map[tradeGroupsParameterObject.Name] = AlertFormulaResolver.ResolveTradeGroupsFromAlert(user, tradeGroupsParameterObject, alertObject, issueKind);
				continue;
			}

			var tradeGroupUnionParameterObject = t as TradeGroupUnionParameterObject;
			if (tradeGroupUnionParameterObject != null) {
				map[tradeGroupUnionParameterObject.Name] = AlertFormulaResolver.ResolveTradeGroupUnionFromAlert(user, tradeGroupUnionParameterObject, alertObject, issueKind);
				continue;
			}

			var tradeGroupUnionsParameterObject = t as TradeGroupUnionsParameterObject;
			if (tradeGroupUnionsParameterObject != null) {
				map[tradeGroupUnionsParameterObject.Name] = AlertFormulaResolver.ResolveTradeGroupUnionsFromAlert(user, tradeGroupUnionsParameterObject, alertObject, issueKind);
				continue;
			}

			var currencyParameterObject = t as CurrencyParameterObject;
			if (currencyParameterObject != null) {
				map[currencyParameterObject.Name] = AlertFormulaResolver.ResolveCurrencyFromAlert(user, currencyParameterObject, alertObject, issueKind);
				continue;
			}

			var tickerParameterObject = t as TickerParameterObject;
			if (tickerParameterObject != null) {
				map[tickerParameterObject.Name] = AlertFormulaResolver.ResolveTickerFromAlert(user, tickerParameterObject, alertObject, issueKind);
				continue;
			}

			// A parameter of any other class aborts the whole build and no map is returned. Adding
			// a new parameter class therefore needs a new branch in each of the five context
			// overloads, though not in the default-value or testing overloads.
			throw new Exception(string.Format("{0}: No such type {1}", "CreateDlParameters", t.GetType()));
		}

		return map;
	}

	/// <summary>
	/// Same type dispatch as the alert overload, but each value comes from a currency conversion
	/// map. ApplyCurrencyConversionFormula is its only caller.
	/// </summary>
	static Dictionary<string, Object> CreateDlParameters(UserObject user, CurrencyConversionMapObject currencyConversionMapObject, IEnumerable<PortfolioManager.DatabaseModel.Formula.ParameterObject> paramObjects) {
		var map = new Dictionary<string, object>();
		foreach (var t in paramObjects) {
			var parameterObject = t as BoolParameterObject;
			if (parameterObject != null) {
				map[parameterObject.Name] = AlertFormulaResolver.ResolveBoolFromCurrencyMap(user, parameterObject, currencyConversionMapObject);
				continue;
			}

			var dateTimeParameterObject = t as DateTimeParameterObject;
			if (dateTimeParameterObject != null) {
				map[dateTimeParameterObject.Name] = AlertFormulaResolver.ResolveDateTimeFromCurrencyMap(user, dateTimeParameterObject, currencyConversionMapObject);
				continue;
			}

			var stringParameterObject = t as StringParameterObject;
			if (stringParameterObject != null) {
				map[stringParameterObject.Name] = AlertFormulaResolver.ResolveStringFromCurrencyMap(user, stringParameterObject, currencyConversionMapObject);
				continue;
			}

			var integerParameterObject = t as IntegerParameterObject;
			if (integerParameterObject != null) {
				map[integerParameterObject.Name] = AlertFormulaResolver.ResolveIntegerFromCurrencyMap(user, integerParameterObject, currencyConversionMapObject);
				continue;
			}

			var doubleParameterObject = t as DoubleParameterObject;
			if (doubleParameterObject != null) {
				map[doubleParameterObject.Name] = AlertFormulaResolver.ResolveDoubleFromCurrencyMap(user, doubleParameterObject, currencyConversionMapObject);
				continue;
			}

			var decimalParameterObject = t as DecimalParameterObject;
			if (decimalParameterObject != null) {
				map[decimalParameterObject.Name] = AlertFormulaResolver.ResolveDecimalFromCurrencyMap(user, decimalParameterObject, currencyConversionMapObject);
				continue;
			}

			var accountParameterObject = t as AccountParameterObject;
			if (accountParameterObject != null) {
				map[accountParameterObject.Name] = AlertFormulaResolver.ResolveAccountFromCurrencyMap(user, accountParameterObject, currencyConversionMapObject);
				continue;
			}

			var watchListParameterObject = t as WatchListParameterObject;
			if (watchListParameterObject != null) {
				map[watchListParameterObject.Name] = AlertFormulaResolver.ResolveWatchListFromCurrencyMap(user, watchListParameterObject, currencyConversionMapObject);
				continue;
			}

			var tradeGroupParameterObject = t as TradeGroupParameterObject;
			if (tradeGroupParameterObject != null) {
				map[tradeGroupParameterObject.Name] = AlertFormulaResolver.ResolveTradeGroupFromCurrencyMap(user, tradeGroupParameterObject, currencyConversionMapObject);
				continue;
			}

			var tradeGroupsParameterObject = t as TradeGroupsParameterObject;
			if (tradeGroupsParameterObject != null) {
				map[tradeGroupsParameterObject.Name] = AlertFormulaResolver.ResolveTradeGroupsFromCurrencyMap(user, tradeGroupsParameterObject, currencyConversionMapObject);
				continue;
			}

			var tradeGroupUnionParameterObject = t as TradeGroupUnionParameterObject;
			if (tradeGroupUnionParameterObject != null) {
				map[tradeGroupUnionParameterObject.Name] = AlertFormulaResolver.ResolveTradeGroupUnionFromCurrencyMap(user, tradeGroupUnionParameterObject, currencyConversionMapObject);
				continue;
			}

			var tradeGroupUnionsParameterObject = t as TradeGroupUnionsParameterObject;
			if (tradeGroupUnionsParameterObject != null) {
				map[tradeGroupUnionsParameterObject.Name] = AlertFormulaResolver.ResolveTradeGroupUnionsFromCurrencyMap(user, tradeGroupUnionsParameterObject, currencyConversionMapObject);
				continue;
			}

			var currencyParameterObject = t as CurrencyParameterObject;
			if (currencyParameterObject != null) {
				map[currencyParameterObject.Name] = AlertFormulaResolver.ResolveCurrencyFromCurrencyMap(user, currencyParameterObject, currencyConversionMapObject);
				continue;
			}

			var tickerParameterObject = t as TickerParameterObject;
			if (tickerParameterObject != null) {
				map[tickerParameterObject.Name] = AlertFormulaResolver.ResolveTickerFromCurrencyMap(user, tickerParameterObject, currencyConversionMapObject);
				continue;
			}

			// Any parameter class outside the thirteen checked above ends the build with an
			// exception, and no map is returned.
			throw new Exception(string.Format("{0}: No such type {1}", "CreateDlParameters", t.GetType()));
		}

		return map;
	}
	/// <summary>
	/// Same type dispatch, with values resolved from a custom grid column object. Used by
	/// ApplyGridColumnFormula.
	/// </summary>
	static Dictionary<string, Object> CreateDlParameters(UserObject user, CustomGridColumnObject customGridColumnObject, IEnumerable<PortfolioManager.DatabaseModel.Formula.ParameterObject> paramObjects) {
		var map = new Dictionary<string, object>();
		foreach (var t in paramObjects) {
			var parameterObject = t as BoolParameterObject;
			if (parameterObject != null) {
				map[parameterObject.Name] = AlertFormulaResolver.ResolveBoolFromGridColumn(user, parameterObject, customGridColumnObject);
				continue;
			}

			var dateTimeParameterObject = t as DateTimeParameterObject;
			if (dateTimeParameterObject != null) {
				map[dateTimeParameterObject.Name] = AlertFormulaResolver.ResolveDateTimeFromGridColumn(user, dateTimeParameterObject, customGridColumnObject);
				continue;
			}

			var stringParameterObject = t as StringParameterObject;
			if (stringParameterObject != null) {
				map[stringParameterObject.Name] = AlertFormulaResolver.ResolveStringFromGridColumn(user, stringParameterObject, customGridColumnObject);
				continue;
			}

			var integerParameterObject = t as IntegerParameterObject;
			if (integerParameterObject != null) {
				map[integerParameterObject.Name] = AlertFormulaResolver.ResolveIntegerFromGridColumn(user, integerParameterObject, customGridColumnObject);
				continue;
			}

			var doubleParameterObject = t as DoubleParameterObject;
			if (doubleParameterObject != null) {
				map[doubleParameterObject.Name] = AlertFormulaResolver.ResolveDoubleFromGridColumn(user, doubleParameterObject, customGridColumnObject);
				continue;
			}

			var decimalParameterObject = t as DecimalParameterObject;
			if (decimalParameterObject != null) {
				map[decimalParameterObject.Name] = AlertFormulaResolver.ResolveDecimalFromGridColumn(user, decimalParameterObject, customGridColumnObject);
				continue;
			}

			var accountParameterObject = t as AccountParameterObject;
			if (accountParameterObject != null) {
				map[accountParameterObject.Name] = AlertFormulaResolver.ResolveAccountFromGridColumn(user, accountParameterObject, customGridColumnObject);
				continue;
			}

			var watchListParameterObject = t as WatchListParameterObject;
			if (watchListParameterObject != null) {
				map[watchListParameterObject.Name] = AlertFormulaResolver.ResolveWatchListFromGridColumn(user, watchListParameterObject, customGridColumnObject);
				continue;
			}

			var tradeGroupParameterObject = t as TradeGroupParameterObject;
			if (tradeGroupParameterObject != null) {
				map[tradeGroupParameterObject.Name] = AlertFormulaResolver.ResolveTradeGroupFromGridColumn(user, tradeGroupParameterObject, customGridColumnObject);
				continue;
			}

			var tradeGroupsParameterObject = t as TradeGroupsParameterObject;
			if (tradeGroupsParameterObject != null) {
				map[tradeGroupsParameterObject.Name] = AlertFormulaResolver.ResolveTradeGroupsFromGridColumn(user, tradeGroupsParameterObject, customGridColumnObject);
				continue;
			}

			var tradeGroupUnionParameterObject = t as TradeGroupUnionParameterObject;
			if (tradeGroupUnionParameterObject != null) {
				map[tradeGroupUnionParameterObject.Name] = AlertFormulaResolver.ResolveTradeGroupUnionFromGridColumn(user, tradeGroupUnionParameterObject, customGridColumnObject);
				continue;
			}

			var tradeGroupUnionsParameterObject = t as TradeGroupUnionsParameterObject;
			if (tradeGroupUnionsParameterObject != null) {
				map[tradeGroupUnionsParameterObject.Name] = AlertFormulaResolver.ResolveTradeGroupUnionsFromGridColumn(user, tradeGroupUnionsParameterObject, customGridColumnObject);
				continue;
			}

			var currencyParameterObject = t as CurrencyParameterObject;
			if (currencyParameterObject != null) {
				map[currencyParameterObject.Name] = AlertFormulaResolver.ResolveCurrencyFromGridColumn(user, currencyParameterObject, customGridColumnObject);
				continue;
			}

			var tickerParameterObject = t as TickerParameterObject;
			if (tickerParameterObject != null) {
				map[tickerParameterObject.Name] = AlertFormulaResolver.ResolveTickerFromGridColumn(user, tickerParameterObject, customGridColumnObject);
				continue;
			}

			// An unrecognised parameter class throws here, so an unsupported type stops the grid
			// column apply before any variable is added.
			throw new Exception(string.Format("{0}: No such type {1}", "CreateDlParameters", t.GetType()));
		}

		return map;
	}


	/// <summary>
	/// Same type dispatch, with values resolved from an output field formula object. Used by
	/// ApplyOutputFieldFormula.
	/// </summary>
	static Dictionary<string, Object> CreateDlParameters(UserObject user, OutputFieldFormulaObject outputFieldFormulaObject, IEnumerable<PortfolioManager.DatabaseModel.Formula.ParameterObject> paramObjects) {
		var map = new Dictionary<string, object>();
		foreach (var t in paramObjects) {
			var parameterObject = t as BoolParameterObject;
			if (parameterObject != null) {
				map[parameterObject.Name] = AlertFormulaResolver.ResolveBoolFromOutputField(user, parameterObject, outputFieldFormulaObject);
				continue;
			}

			var dateTimeParameterObject = t as DateTimeParameterObject;
			if (dateTimeParameterObject != null) {
				map[dateTimeParameterObject.Name] = AlertFormulaResolver.ResolveDateTimeFromOutputField(user, dateTimeParameterObject, outputFieldFormulaObject);
				continue;
			}

			var stringParameterObject = t as StringParameterObject;
			if (stringParameterObject != null) {
				map[stringParameterObject.Name] = AlertFormulaResolver.ResolveStringFromOutputField(user, stringParameterObject, outputFieldFormulaObject);
				continue;
			}

			var integerParameterObject = t as IntegerParameterObject;
			if (integerParameterObject != null) {
				map[integerParameterObject.Name] = AlertFormulaResolver.ResolveIntegerFromOutputField(user, integerParameterObject, outputFieldFormulaObject);
				continue;
			}

			var doubleParameterObject = t as DoubleParameterObject;
			if (doubleParameterObject != null) {
				map[doubleParameterObject.Name] = AlertFormulaResolver.ResolveDoubleFromOutputField(user, doubleParameterObject, outputFieldFormulaObject);
				continue;
			}

			var decimalParameterObject = t as DecimalParameterObject;
			if (decimalParameterObject != null) {
				map[decimalParameterObject.Name] = AlertFormulaResolver.ResolveDecimalFromOutputField(user, decimalParameterObject, outputFieldFormulaObject);
				continue;
			}

			var accountParameterObject = t as AccountParameterObject;
			if (accountParameterObject != null) {
				map[accountParameterObject.Name] = AlertFormulaResolver.ResolveAccountFromOutputField(user, accountParameterObject, outputFieldFormulaObject);
				continue;
			}

			var watchListParameterObject = t as WatchListParameterObject;
			if (watchListParameterObject != null) {
				map[watchListParameterObject.Name] = AlertFormulaResolver.ResolveWatchListFromOutputField(user, watchListParameterObject, outputFieldFormulaObject);
				continue;
			}

			var tradeGroupParameterObject = t as TradeGroupParameterObject;
			if (tradeGroupParameterObject != null) {
				map[tradeGroupParameterObject.Name] = AlertFormulaResolver.ResolveTradeGroupFromOutputField(user, tradeGroupParameterObject, outputFieldFormulaObject);
				continue;
			}

			var tradeGroupsParameterObject = t as TradeGroupsParameterObject;
			if (tradeGroupsParameterObject != null) {
				map[tradeGroupsParameterObject.Name] = AlertFormulaResolver.ResolveTradeGroupsFromOutputField(user, tradeGroupsParameterObject, outputFieldFormulaObject);
				continue;
			}

			var tradeGroupUnionParameterObject = t as TradeGroupUnionParameterObject;
			if (tradeGroupUnionParameterObject != null) {
				map[tradeGroupUnionParameterObject.Name] = AlertFormulaResolver.ResolveTradeGroupUnionFromOutputField(user, tradeGroupUnionParameterObject, outputFieldFormulaObject);
				continue;
			}

			var tradeGroupUnionsParameterObject = t as TradeGroupUnionsParameterObject;
			if (tradeGroupUnionsParameterObject != null) {
				map[tradeGroupUnionsParameterObject.Name] = AlertFormulaResolver.ResolveTradeGroupUnionsFromOutputField(user, tradeGroupUnionsParameterObject, outputFieldFormulaObject);
				continue;
			}

			var currencyParameterObject = t as CurrencyParameterObject;
			if (currencyParameterObject != null) {
				map[currencyParameterObject.Name] = AlertFormulaResolver.ResolveCurrencyFromOutputField(user, currencyParameterObject, outputFieldFormulaObject);
				continue;
			}

			var tickerParameterObject = t as TickerParameterObject;
			if (tickerParameterObject != null) {
				map[tickerParameterObject.Name] = AlertFormulaResolver.ResolveTickerFromOutputField(user, tickerParameterObject, outputFieldFormulaObject);
				continue;
			}

			// Throws for a parameter class none of the checks above matched, so
			// ApplyOutputFieldFormula adds no variables.
			throw new Exception(string.Format("{0}: No such type {1}", "CreateDlParameters", t.GetType()));
		}

		return map;
	}


	/// <summary>
	/// Same type dispatch, with values resolved from a trade expense formula object. Used by
	/// ApplyTradeExpenseFormula.
	/// </summary>
	static Dictionary<string, Object> CreateDlParameters(UserObject user, TradeExpenseFormulaObject tradeExpenseFormulaObject, IEnumerable<PortfolioManager.DatabaseModel.Formula.ParameterObject> paramObjects) {
		var map = new Dictionary<string, object>();
		foreach (var t in paramObjects) {
			var parameterObject = t as BoolParameterObject;
			if (parameterObject != null) {
				map[parameterObject.Name] = AlertFormulaResolver.ResolveBoolFromTradeExpense(user, parameterObject, tradeExpenseFormulaObject);
				continue;
			}

			var dateTimeParameterObject = t as DateTimeParameterObject;
			if (dateTimeParameterObject != null) {
				map[dateTimeParameterObject.Name] = AlertFormulaResolver.ResolveDateTimeFromTradeExpense(user, dateTimeParameterObject, tradeExpenseFormulaObject);
				continue;
			}

			var stringParameterObject = t as StringParameterObject;
			if (stringParameterObject != null) {
				map[stringParameterObject.Name] = AlertFormulaResolver.ResolveStringFromTradeExpense(user, stringParameterObject, tradeExpenseFormulaObject);
				continue;
			}

			var integerParameterObject = t as IntegerParameterObject;
			if (integerParameterObject != null) {
				map[integerParameterObject.Name] = AlertFormulaResolver.ResolveIntegerFromTradeExpense(user, integerParameterObject, tradeExpenseFormulaObject);
				continue;
			}

			var doubleParameterObject = t as DoubleParameterObject;
			if (doubleParameterObject != null) {
				map[doubleParameterObject.Name] = AlertFormulaResolver.ResolveDoubleFromTradeExpense(user, doubleParameterObject, tradeExpenseFormulaObject);
				continue;
			}

			var decimalParameterObject = t as DecimalParameterObject;
			if (decimalParameterObject != null) {
				map[decimalParameterObject.Name] = AlertFormulaResolver.ResolveDecimalFromTradeExpense(user, decimalParameterObject, tradeExpenseFormulaObject);
				continue;
			}

			var accountParameterObject = t as AccountParameterObject;
			if (accountParameterObject != null) {
				map[accountParameterObject.Name] = AlertFormulaResolver.ResolveAccountFromTradeExpense(user, accountParameterObject, tradeExpenseFormulaObject);
				continue;
			}

			var watchListParameterObject = t as WatchListParameterObject;
			if (watchListParameterObject != null) {
				map[watchListParameterObject.Name] = AlertFormulaResolver.ResolveWatchListFromTradeExpense(user, watchListParameterObject, tradeExpenseFormulaObject);
				continue;
			}

			var tradeGroupParameterObject = t as TradeGroupParameterObject;
			if (tradeGroupParameterObject != null) {
				map[tradeGroupParameterObject.Name] = AlertFormulaResolver.ResolveTradeGroupFromTradeExpense(user, tradeGroupParameterObject, tradeExpenseFormulaObject);
				continue;
			}

			var tradeGroupsParameterObject = t as TradeGroupsParameterObject;
			if (tradeGroupsParameterObject != null) {
				map[tradeGroupsParameterObject.Name] = AlertFormulaResolver.ResolveTradeGroupsFromTradeExpense(user, tradeGroupsParameterObject, tradeExpenseFormulaObject);
				continue;
			}

			var tradeGroupUnionParameterObject = t as TradeGroupUnionParameterObject;
			if (tradeGroupUnionParameterObject != null) {
				map[tradeGroupUnionParameterObject.Name] = AlertFormulaResolver.ResolveTradeGroupUnionFromTradeExpense(user, tradeGroupUnionParameterObject, tradeExpenseFormulaObject);
				continue;
			}

			var tradeGroupUnionsParameterObject = t as TradeGroupUnionsParameterObject;
			if (tradeGroupUnionsParameterObject != null) {
				map[tradeGroupUnionsParameterObject.Name] = AlertFormulaResolver.ResolveTradeGroupUnionsFromTradeExpense(user, tradeGroupUnionsParameterObject, tradeExpenseFormulaObject);
				continue;
			}

			var currencyParameterObject = t as CurrencyParameterObject;
			if (currencyParameterObject != null) {
				map[currencyParameterObject.Name] = AlertFormulaResolver.ResolveCurrencyFromTradeExpense(user, currencyParameterObject, tradeExpenseFormulaObject);
				continue;
			}

			var tickerParameterObject = t as TickerParameterObject;
			if (tickerParameterObject != null) {
				map[tickerParameterObject.Name] = AlertFormulaResolver.ResolveTickerFromTradeExpense(user, tickerParameterObject, tradeExpenseFormulaObject);
				continue;
			}

			// Throws for an unknown parameter class, so ApplyTradeExpenseFormula fails before any
			// variable reaches the engine.
			throw new Exception(string.Format("{0}: No such type {1}", "CreateDlParameters", t.GetType()));
		}

		return map;
	}

	/// <summary>
	/// Builds the default map from each parameter's DefaultValueAsObject. No type dispatch is
	/// needed, so every parameter class is accepted. An empty list gives an empty map, and a
	/// repeated name keeps the last default.
	/// </summary>
	static Dictionary<string, Object> CreateDlParameters(IEnumerable<PortfolioManager.DatabaseModel.Formula.ParameterObject> paramObjects) {
		var vals = new Dictionary<string, object>();
		foreach (var t in paramObjects)
			vals[t.Name] = t.DefaultValueAsObject;
		return vals;
	}

	/// <summary>
	/// Maps each testing value's name to its ValueAsObject. Evaluate passes the result on as
	/// per-call variables, so the testing values are removed again after the run.
	/// </summary>
	static Dictionary<string, Object> CreateDlParameters(PortfolioManager.DatabaseModel.Formula.TestingDataObject testingData) {
		var vals = new Dictionary<string, object>();
		foreach (var t in testingData.TestingValueObjects)
			vals[t.Name] = t.ValueAsObject;
		return vals;
	}

	/// <summary>
	/// Adds every pair as a temporary engine variable. The constructor, every Apply* method and
	/// Evaluate all use this one path, and the Apply* methods add their resolved values under the
	/// same names the constructor seeded. An empty dictionary adds nothing.
	/// </summary>
	void AddGlobalDlParameters(IReadOnlyDictionary<string, object> dictionary) {
		foreach (var pair in dictionary) {
			interpreter.AddTemporaryVariable(pair.Key, pair.Value);
		}
	}

	/// <summary>
	/// Removes every key of the dictionary from the interpreter; the values are ignored.
	/// </summary>
	void RemoveDlParameters(IReadOnlyDictionary<string, object> dictionary) {
		foreach (var key in dictionary.Keys) {
			interpreter.RemoveTemporaryVariable(key);
		}
	}

	/// <summary>
	/// Adds one variable directly. Nothing in this class removes it, so it stays in the engine for
	/// every later Evaluate call.
	/// </summary>
	public void SetParameter(string name, object value) {
		interpreter.AddTemporaryVariable(name, value);
	}

	/// <summary>
	/// Resolves the parameters against the trade expense object for the session's current user and
	/// adds the results to the engine. The values stay in place until another apply or SetParameter
	/// call writes the same names.
	/// </summary>
	public void ApplyTradeExpenseFormula(TradeExpenseFormulaObject tradeExpenseFormulaObject) {
		var dictionary = CreateDlParameters(BusinessModelState.Session.UserObject, tradeExpenseFormulaObject, paramObjects);
		AddGlobalDlParameters(dictionary);
	}

	/// <summary>
	/// Resolves the parameters against the output field formula object for the session user and
	/// adds them to the engine. They are not removed after evaluation.
	/// </summary>
	public void ApplyOutputFieldFormula(OutputFieldFormulaObject outputFieldFormulaObject) {
		var dictionary = CreateDlParameters(BusinessModelState.Session.UserObject, outputFieldFormulaObject, paramObjects);
		AddGlobalDlParameters(dictionary);
	}

	/// <summary>
	/// Resolves the parameters against the custom grid column object for the session user and adds
	/// them to the engine. They stay there across later Evaluate calls.
	/// </summary>
	public void ApplyGridColumnFormula(CustomGridColumnObject customGridColumnObject) {
		var dictionary = CreateDlParameters(BusinessModelState.Session.UserObject, customGridColumnObject, paramObjects);
		AddGlobalDlParameters(dictionary);
	}

	/// <summary>
	/// Resolves the parameters against the currency conversion map for the session user and adds
	/// them to the engine.
	/// </summary>
	public void ApplyCurrencyConversionFormula(CurrencyConversionMapObject currencyConversionMapObject) {
		var dictionary = CreateDlParameters(BusinessModelState.Session.UserObject, currencyConversionMapObject, paramObjects);
		AddGlobalDlParameters(dictionary);
	}

	/// <summary>
	/// Resolves the parameters against the alert and the issue kind for the session user. This is
	/// the only apply method that takes a second context value.
	/// </summary>
	public void ApplyAlertFormula(AlertObject alertObject, ValidationIssueKind issueKind) {
		var dictionary = CreateDlParameters(BusinessModelState.Session.UserObject, alertObject, issueKind, paramObjects);
		AddGlobalDlParameters(dictionary);
	}

	/// <summary>
	/// Runs with no per-call variables, so the formula sees only the domain defaults, the seeded or
	/// applied parameters, and anything set through SetParameter.
	/// </summary>
	public EvaluationResult<FormulaValue> Evaluate() {
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		return Evaluate(dictionary);
	}

	/// <summary>
	/// Adds the domain's default values first and then the caller's variables, so a caller key that
	/// shares a name with a domain default is added after it. The finally block removes only the
	/// caller's keys, even when RequestHelper.Execute throws. The domain defaults stay in the
	/// engine and are added again on the next call.
	/// </summary>
	public EvaluationResult<FormulaValue> Evaluate(IReadOnlyDictionary<string, object> readOnlyDictionary) {
		IReadOnlyDictionary<string, object> variables = DomainCatalog.GetInstance().GetDefaultValues(domainEntry);
		AddGlobalDlParameters(variables);
		AddGlobalDlParameters(readOnlyDictionary);
		try {
			// Runs the merged include and formula code on the configured engine and returns its
			// EvaluationResult. Any exception is passed on to the caller once the finally block
			// has run.
			return RequestHelper.Execute(interpreter, code);
		}
		finally {
			RemoveDlParameters(readOnlyDictionary);
		}
	}

	/// <summary>
	/// Runs the formula with the testing data's values as per-call variables. These are layered
	/// over the domain defaults and the current parameter values, then removed after the run, so
	/// they do not leak into later evaluations.
	/// </summary>
	public EvaluationResult<FormulaValue> Evaluate(PortfolioManager.DatabaseModel.Formula.TestingDataObject testingData) {
		Dictionary<string, object> vals = CreateDlParameters(testingData);
		return Evaluate(vals);
	}


}
