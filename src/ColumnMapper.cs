/*
 * Decides which transaction field each column of an imported table holds. MapColumns makes one map
 * per column, in column order. It takes the field type and parameter from the saved column
 * settings, or takes the parameter from the column name. AssignFieldTypes then guesses field types
 * from column names alone. For each field type it finds the first column whose name contains every
 * keyword of a pattern. It overwrites whatever type that column already had.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PortfolioManager.DatabaseModel.ImportTransaction;
using PortfolioManager.ImportTransaction.Core;

public sealed class ColumnMapper
{
	public static IList<ColumnToFieldMap> MapColumns(
		DataTable sourceTable,
		IReadOnlyDictionary<string, CsvDataColumnObject> csvDataColumnObjectDictionary)
	{
		// Columns whose names match this regex get the text of its parameterValue group as their
		// parameter.
		Regex parameterRegex = RegexFactory.CreateIgnoreCaseRegex("p", "parameterValue");
		var columnToFieldMaps = new List<ColumnToFieldMap>();
		foreach (DataColumn dataColumn in sourceTable.Columns)
		{
			ColumnToFieldMap columnToFieldMap = new ColumnToFieldMap(dataColumn.ColumnName);

			Match parameterMatch = parameterRegex.Match(dataColumn.ColumnName);
			if (parameterMatch.Success)
			{
				columnToFieldMap.ParameterValue = parameterMatch.Groups["parameterValue"].Value;
			}

			CsvDataColumnObject csvDataColumnObject;
			if (csvDataColumnObjectDictionary.TryGetValue(dataColumn.ColumnName, out csvDataColumnObject))
			{
				columnToFieldMap.FieldType = csvDataColumnObject.FieldType;

				// A non-blank saved parameter overrides the one taken from the column name, and a
				// blank one leaves it as is.
				if (!String.IsNullOrWhiteSpace(csvDataColumnObject.ParameterValue))
				{
					columnToFieldMap.ParameterValue = csvDataColumnObject.ParameterValue;
				}
			}

			columnToFieldMaps.Add(columnToFieldMap);
		}

		return columnToFieldMaps;
	}

	public static void AssignFieldTypes(IEnumerable<ColumnToFieldMap> columnToFieldMaps)
	{
		// Enum.GetValues returns values in ascending order of their underlying numbers. A column
		// matching several patterns, such as "Symbol Type Code" for both TransactionType and
		// InstrumentType, ends with the type handled last.
		foreach (
			FieldType fieldType in Enum.GetValues(typeof(FieldType)).Cast<FieldType>())
		{
			switch (fieldType)
			{
				case FieldType.TransactionType:
					AssignColumnToFieldMap(
						columnToFieldMaps,
						fieldType,
						RegexParameterArray("symbol", "code"));
					// Each handled case continues the loop, so control reaches the throw below
					// only for an enum value with no case.
					continue;
				case FieldType.InstrumentType:
					AssignColumnToFieldMap(
						columnToFieldMaps,
						fieldType,
						RegexParameterArray("symbol type", "code"));
					continue;
				case FieldType.PositionType:
					AssignColumnToFieldMap(
						columnToFieldMaps,
						fieldType,
						RegexParameterArray("position type", "code"));
					continue;
				case FieldType.Market:
					AssignColumnToFieldMap(
						columnToFieldMaps,
						fieldType,
						RegexParameterArray("market"));
					continue;
				case FieldType.Symbol:
					AssignColumnToFieldMap(
						columnToFieldMaps,
						fieldType,
						RegexParameterArray("symbol"));
					continue;
				case FieldType.TransactionDateTime:
					AssignColumnToFieldMap(
						columnToFieldMaps,
						fieldType,
						RegexParameterArray("date", "time"));
					continue;
				case FieldType.Price:
					AssignColumnToFieldMap(
						columnToFieldMaps,
						fieldType,
						RegexParameterArray("price"));
					continue;
				case FieldType.Quantity:
					AssignColumnToFieldMap(
						columnToFieldMaps,
						fieldType,
						RegexParameterArray("volume"));
					continue;
				case FieldType.IsFixedMargin:
					AssignColumnToFieldMap(
						columnToFieldMaps,
						fieldType,
						RegexParameterArray("is", "fixed", "margin"));
					continue;
				case FieldType.LeverageOrMarginPerContract:
					AssignColumnToFieldMap(
						columnToFieldMaps,
						fieldType,
						RegexParameterArray("leverage", "fixed", "margin", "initial", "initial margin"));
					continue;
				case FieldType.TickSize:
					AssignColumnToFieldMap(
						columnToFieldMaps,
						fieldType,
						RegexParameterArray("tick", "size"));
					continue;
				case FieldType.TickValue:
					AssignColumnToFieldMap(
						columnToFieldMaps,
						fieldType,
						RegexParameterArray("tick", "value"));
					continue;
				case FieldType.LotSize:
					AssignColumnToFieldMap(
						columnToFieldMaps,
						fieldType,
						RegexParameterArray("lot", "size"));
					continue;
				case FieldType.TradeCurrencyConversionRate:
					AssignColumnToFieldMap(
						columnToFieldMaps,
						fieldType,
						RegexParameterArray("ndfx", "base", "quote", "rate"),
						RegexParameterArray("ndfx", "currency", "rate"));
					continue;
				case FieldType.BrokerageExpenses:
					AssignColumnToFieldMap(
						columnToFieldMaps,
						fieldType,
						RegexParameterArray("brokerage", "charges"));
					continue;
				case FieldType.MarginExpenses:
					AssignColumnToFieldMap(
						columnToFieldMaps,
						fieldType,
						RegexParameterArray("margin", "charges"));
					continue;
				case FieldType.OtherExpenses:
					AssignColumnToFieldMap(
						columnToFieldMaps,
						fieldType,
						RegexParameterArray("other", "charges"));
					continue;
				case FieldType.Note:
					AssignColumnToFieldMap(
						columnToFieldMaps,
						fieldType,
						RegexParameterArray("note"));
					continue;
			}

			// Adding a FieldType member without a case here makes every call fail with
			// InvalidEnumException.
			throw new InvalidEnumException(fieldType, "Необработанный тип поля transaction");
		}
	}

	/// <summary>
	/// Builds one lookahead per part, so a name matches when it holds every part anywhere, in any
	/// order, ignoring case. For example, ("tick", "value") gives ^(?=.*tick).*?(?=.*value).*?$,
	/// which matches "Tick Value" and "value of tick" but not "Tick Size". Parts go in unescaped,
	/// so they are read as regex syntax.
	/// </summary>
	private static Regex RegexParameterArray(params string[] conditionParts)
	{
		var stringBuilder = new StringBuilder(@"^");
		for (var i = 0; i < conditionParts.Length; i++)
		{
			stringBuilder.AppendFormat(@"(?=.*{0})", conditionParts[i]);
			stringBuilder.Append(@".*?");
		}
		stringBuilder.Append(@"$");

		return new Regex(stringBuilder.ToString(),
			RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
	}

	/// <summary>
	/// Columns are the outer loop, so the earliest column in the sequence that matches any pattern
	/// wins, not the first pattern. Only that one column is changed; the result is true, or false
	/// when no column matches.
	/// </summary>
	private static bool AssignColumnToFieldMap(IEnumerable<ColumnToFieldMap> columnToFieldMaps,
		FieldType fieldType, params Regex[] conditionParts)
	{
		foreach (ColumnToFieldMap columnToFieldMap in columnToFieldMaps)
		{
			for (int i = 0; i < conditionParts.Length; i++)
			{
				if (conditionParts[i].IsMatch(columnToFieldMap.ColumnName))
				{
					columnToFieldMap.FieldType = fieldType;
					return true;
				}
			}
		}

		return false;
	}
}
