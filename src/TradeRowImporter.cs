/*
 * Turns the rows of a DataTable into trade objects. For each field type it finds the mapped
 * column, parses that cell's text and writes the value onto a trade chosen by instrument type and
 * buy or sell direction. ImportTrades builds the field-type map once and, for each row, parses the
 * transaction type and resolves the instrument type, preferring the column over the mapper's
 * default. It then creates the matching open or close trade and fills it through the Set* helpers.
 * Parse failures are not thrown; AddErrorToErrors records them in the caller's dictionary keyed by
 * zero-based row index. A row whose fields partly failed still yields a trade, so callers must
 * read both the returned list and the error dictionary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using PortfolioManager.DatabaseModel;
using PortfolioManager.DatabaseModel.ImportTransaction;
using PortfolioManager.ImportTransaction.Core;
using PortfolioManager.ImportTransaction.Core.TradeModel.Intermediate;
using PortfolioManager.Util;

/// <summary>
/// All members are static; the only state shared across rows is the caller's errors dictionary,
/// which is filled in place.
/// </summary>
public sealed class TradeRowImporter
{
	/// <summary>
	/// Returns one trade per row that has a parsable transaction type and one of the four handled
	/// instrument types. Each trade is filled from the columns named by the maps, with defaults for
	/// market, position type and instrument type taken from parameterMapper.
	/// </summary>
	public static IEnumerable<TradeBase> ImportTrades(Dictionary<int, Errors> errors,
							IEnumerable<ColumnToFieldMap> columnToFieldMaps, 
							DataTable dataTable, InstrumentPositionKey parameterMapper, CancellationToken cancellationToken)
	{
		int rowNum;
		Dictionary<FieldType, ColumnToFieldMap> fieldTypeToColumnToFieldMap;
		DataRow currentDataRow;
		

		// Capacity is the row count, the upper bound on trades, because skipped rows add nothing.
		var trades = new List<TradeBase>(dataTable.Rows.Count);


		// Maps with no FieldType are dropped, so their columns are ignored. Two maps with the same
		// FieldType make ToDictionary throw ArgumentException before any row is read.
		fieldTypeToColumnToFieldMap = columnToFieldMaps.Where(a => a.FieldType.HasValue).ToDictionary(a => a.FieldType.Value);

		for (rowNum = 0; rowNum < dataTable.Rows.Count; rowNum ++)
		{
			TradeTransactionType transactionType;
			InstrumentType instrumentType;

			// Checked once per row. On cancellation the exception discards the trades built so
			// far, but errors already added for earlier rows stay in the caller's dictionary.
			cancellationToken.ThrowIfCancellationRequested();

			currentDataRow = dataTable.Rows[rowNum];

			// Transaction type is required because it picks between open and close trades. A
			// missing mapping, blank cell or unknown word records an error, and the row is skipped
			// with no trade.
			var parsedTransactionType = GetTransactionType(fieldTypeToColumnToFieldMap, currentDataRow);

			if (parsedTransactionType.GetKind() == ResultState.Success)
				transactionType = parsedTransactionType.Value;
			else
			{
				AddErrorToErrors(errors, fieldTypeToColumnToFieldMap, rowNum, FieldType.TransactionType,
					parsedTransactionType.GetError());

				continue;
			}

			// The mapper's instrument type applies unless the row supplies one. A blank or
			// unmapped column keeps this default silently, while an unrecognised word records an
			// error and still falls back to the default.
			instrumentType = parameterMapper.GetInstrumentType();

			var parsedInstantType = GetInstrumentType(fieldTypeToColumnToFieldMap, currentDataRow);

			if (parsedInstantType.GetKind() == ResultState.Success && parsedInstantType.Value.HasValue())
				instrumentType = parsedInstantType.Value.Value;
			else if (parsedInstantType.GetKind() == ResultState.Failure)
				AddErrorToErrors(errors, fieldTypeToColumnToFieldMap, rowNum, FieldType.InstrumentType,
					parsedInstantType.GetError());
			

			// A row whose resolved instrument type matches none of the four branches below adds no
			// trade and no error.
			if (instrumentType == InstrumentType.Share)
			{
				if (transactionType == TradeTransactionType.Buy)
				{
					// Share trades are fixed to long, since no position type parsing runs in this
					// branch. The first call sets the market from the row or the mapper's name,
					// and the second sets symbol, date, price, quantity, rate, expenses and note.
					var openTrade = new OpenShareTrade { PositionType = PositionType.Long };

					SetTradeAssetParameters(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, openTrade,
						parameterMapper.GetName());

					SetTradeAssetParameters(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, openTrade);

					trades.Add(openTrade);
				}
				else if (transactionType == TradeTransactionType.Sell)
				{
					var closeTrade = new CloseShareTrade { PositionType = PositionType.Long };

					SetTradeAssetParameters(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, closeTrade,
						parameterMapper.GetName());

					SetTradeAssetParameters(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, closeTrade);

					trades.Add(closeTrade);
				}
				else
					throw new InvalidEnumException(transactionType, StringResolver.GetString(-997494249));
			}
			else if (instrumentType == InstrumentType.ShareMargin)
			{
				if (transactionType == TradeTransactionType.Buy)
				{
					// Open margin trades also need the fixed-margin flag and the leverage or
					// margin value. Both use non-nullable parsing, so leaving either column
					// unmapped records an error on every such row.
					var openTrade = new OpenShareMarginTrade();

					SetCommonOpenTradeProperties(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, openTrade,
						parameterMapper.GetPositionType());

					SetTradeAssetParameters(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, openTrade,
						parameterMapper.GetName());

					SetTradeAssetParameters(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, openTrade);

					SetCommonOpenMarginTradeProperties(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, openTrade);

					trades.Add(openTrade);
				}
				else if (transactionType == TradeTransactionType.Sell)
				{
					var closeTrade = new CloseShareMarginTrade();

					SetCommonOpenTradeProperties(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, closeTrade,
						parameterMapper.GetPositionType());

					SetTradeAssetParameters(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, closeTrade,
						parameterMapper.GetName());

					SetTradeAssetParameters(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, closeTrade);

					trades.Add(closeTrade);
				}
				else
					throw new InvalidEnumException(transactionType, StringResolver.GetString(-997494249));
			}
			else if (instrumentType == InstrumentType.Futures)
			{
				if (transactionType == TradeTransactionType.Buy)
				{
					// Futures opens fill the shared margin fields and then tick size and tick
					// value, both required in the same way.
					var openTrade = new OpenFuturesTrade();

					SetCommonOpenTradeProperties(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, openTrade,
						parameterMapper.GetPositionType());

					SetTradeAssetParameters(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, openTrade,
						parameterMapper.GetName());

					SetTradeAssetParameters(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, openTrade);

					SetCommonOpenMarginTradeProperties(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, openTrade);

					SetOpenFutures(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, openTrade);

					trades.Add(openTrade);
				}
				else if (transactionType == TradeTransactionType.Sell)
				{
					var closeTrade = new CloseFuturesTrade();

					SetCommonOpenTradeProperties(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, closeTrade,
						parameterMapper.GetPositionType());

					SetTradeAssetParameters(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, closeTrade,
						parameterMapper.GetName());

					SetTradeAssetParameters(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, closeTrade);

					trades.Add(closeTrade);
				}
				else
					throw new InvalidEnumException(transactionType, StringResolver.GetString(-997494249));
			}
			else if (instrumentType == InstrumentType.Forex)
			{
				if (transactionType == TradeTransactionType.Buy)
				{
					var openTrade = new OpenForexTrade();

					SetCommonOpenTradeProperties(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, openTrade,
						parameterMapper.GetPositionType());

					// Forex takes its default market from the mapper's code rather than its name,
					// unlike the other instrument types.
					SetTradeAssetParameters(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, openTrade,
						parameterMapper.GetCode());

					SetTradeAssetParameters(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, openTrade);

					SetCommonOpenMarginTradeProperties(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, openTrade);

					SetOpenForex(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, openTrade);

					trades.Add(openTrade);
				}
				else if (transactionType == TradeTransactionType.Sell)
				{
					var closeTrade = new CloseForexTrade();

					SetCommonOpenTradeProperties(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, closeTrade,
						parameterMapper.GetPositionType());

					SetTradeAssetParameters(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, closeTrade,
						parameterMapper.GetCode());

					SetTradeAssetParameters(errors, fieldTypeToColumnToFieldMap, currentDataRow, rowNum, closeTrade);

					trades.Add(closeTrade);
				}
				else
					throw new InvalidEnumException(transactionType, StringResolver.GetString(-997494249));
			}
		}

		// The list also holds trades whose rows have entries in errors, so their failed properties
		// were never assigned.
		return trades;
	}

	/// <summary>
	/// Sets only Market. A blank or unmapped market column uses defaultMarket; a failed parse
	/// records an error and leaves Market unassigned.
	/// </summary>
	private static void SetTradeAssetParameters(Dictionary<int, Errors> errors, IReadOnlyDictionary<FieldType, ColumnToFieldMap> fieldTypeToColumnToFieldMap,
		DataRow currentDataRow, int rowNum, TradeBase tradeBase, string defaultMarket)
	{

		var parsedMarket = GetParsedNullableString(fieldTypeToColumnToFieldMap, currentDataRow, FieldType.Market);

		if (parsedMarket.GetKind() == ResultState.Success)
		{
			if (parsedMarket.Value.HasValue())
				tradeBase.Market = parsedMarket.Value.Value;
			else
				tradeBase.Market = defaultMarket;
		}
		else if (parsedMarket.GetKind() == ResultState.Failure)
			AddErrorToErrors(errors, fieldTypeToColumnToFieldMap, rowNum, FieldType.Market, parsedMarket.GetError());

		
	}

	/// <summary>
	/// Fills the properties common to every trade type. Symbol, transaction date, price and
	/// quantity are required, so each one that is missing or unparsable adds its own error for the
	/// row. The remaining fields are optional and are applied only when present.
	/// </summary>
	private static void SetTradeAssetParameters(Dictionary<int, Errors> errors, IReadOnlyDictionary<FieldType, ColumnToFieldMap> fieldTypeToColumnToFieldMap,
		DataRow currentDataRow, int rowNum, TradeBase tradeBase)
	{
		var parsedSymbol = GetParsedString(fieldTypeToColumnToFieldMap, currentDataRow, FieldType.Symbol);

		if (parsedSymbol.GetKind() == ResultState.Success)
			tradeBase.Symbol = parsedSymbol.Value;
		else
			AddErrorToErrors(errors, fieldTypeToColumnToFieldMap, rowNum, FieldType.Symbol, parsedSymbol.GetError());

		var parsedTransactionDateTime = GetParsedDateTime(fieldTypeToColumnToFieldMap, currentDataRow,
			FieldType.TransactionDateTime);

		if (parsedTransactionDateTime.GetKind() == ResultState.Success)
			tradeBase.TransactionDateTime = parsedTransactionDateTime.Value;
		else
			AddErrorToErrors(errors, fieldTypeToColumnToFieldMap, rowNum, FieldType.TransactionDateTime,
				parsedTransactionDateTime.GetError());

		// Price and quantity both go through ParseDecimal. With invariant culture, "1,234.50"
		// yields 1234.50.
		var parsedPrice = GetParsedDecimal(fieldTypeToColumnToFieldMap, currentDataRow, FieldType.Price);

		if (parsedPrice.GetKind() == ResultState.Success)
			tradeBase.Price = parsedPrice.Value;
		else
			AddErrorToErrors(errors, fieldTypeToColumnToFieldMap, rowNum, FieldType.Price, parsedPrice.GetError());

		var parsedQuantity = GetParsedDecimal(fieldTypeToColumnToFieldMap, currentDataRow, FieldType.Quantity);

		if (parsedQuantity.GetKind() == ResultState.Success)
			tradeBase.Quantity = parsedQuantity.Value;
		else
			AddErrorToErrors(errors, fieldTypeToColumnToFieldMap, rowNum, FieldType.Quantity, parsedQuantity.GetError());

		// When the cell is blank or unmapped, CurrencyConversionRate is left untouched rather than
		// set.
		var parsedCurrencyConversionRate = GetParsedNullableDecimal(fieldTypeToColumnToFieldMap, currentDataRow,
			FieldType.TradeCurrencyConversionRate);

		if (parsedCurrencyConversionRate.GetKind() == ResultState.Success && parsedCurrencyConversionRate.Value.HasValue())
			tradeBase.CurrencyConversionRate = parsedCurrencyConversionRate.Value.Value;
		else if (parsedCurrencyConversionRate.GetKind() == ResultState.Failure)
			AddErrorToErrors(errors, fieldTypeToColumnToFieldMap, rowNum, FieldType.TradeCurrencyConversionRate,
				parsedCurrencyConversionRate.GetError());

		// Each present expense column appends one TradeExpense entry of its type, so a row can add
		// zero to three entries. For example, brokerage "9.95", blank margin and other "2" add two
		// entries. A value of "0" still adds an entry, since only presence is tested.
		var parsedBrokerageExpense = GetParsedNullableDecimal(fieldTypeToColumnToFieldMap, currentDataRow,
			FieldType.BrokerageExpenses);

		if (parsedBrokerageExpense.GetKind() == ResultState.Success && parsedBrokerageExpense.Value.HasValue())
		{
			var tradeExpense = new TradeExpense
			{
				TradeExpenseType = TradeExpenseType.Brokerage,
				Amount = parsedBrokerageExpense.Value.Value
			};
			tradeBase.TradeExpenses.Add(tradeExpense);
		}
		else if (parsedBrokerageExpense.GetKind() == ResultState.Failure)
			AddErrorToErrors(errors, fieldTypeToColumnToFieldMap, rowNum, FieldType.BrokerageExpenses,
				parsedBrokerageExpense.GetError());


		var parsedMarginExpenses = GetParsedNullableDecimal(fieldTypeToColumnToFieldMap, currentDataRow,
			FieldType.MarginExpenses);

		if (parsedMarginExpenses.GetKind() == ResultState.Success && parsedMarginExpenses.Value.HasValue())
		{
			var tradeExpense = new TradeExpense
			{
				TradeExpenseType = TradeExpenseType.Margin,
				Amount = parsedMarginExpenses.Value.Value
			};
			tradeBase.TradeExpenses.Add(tradeExpense);
		}
		else if (parsedMarginExpenses.GetKind() == ResultState.Failure)
			AddErrorToErrors(errors, fieldTypeToColumnToFieldMap, rowNum, FieldType.MarginExpenses,
				parsedMarginExpenses.GetError());


		var parsedOtherExpense = GetParsedNullableDecimal(fieldTypeToColumnToFieldMap, currentDataRow,
			FieldType.OtherExpenses);

		if (parsedOtherExpense.GetKind() == ResultState.Success && parsedOtherExpense.Value.HasValue())
		{
			var tradeExpense = new TradeExpense
			{
				TradeExpenseType = TradeExpenseType.Other,
				Amount = parsedOtherExpense.Value.Value
			};
			tradeBase.TradeExpenses.Add(tradeExpense);
		}
		else if (parsedOtherExpense.GetKind() == ResultState.Failure)
			AddErrorToErrors(errors, fieldTypeToColumnToFieldMap, rowNum, FieldType.OtherExpenses,
				parsedOtherExpense.GetError());

		// A non-blank note adds one TradingNote with the cell text exactly as read, without
		// trimming.
		var parsedNote = GetParsedNullableString(fieldTypeToColumnToFieldMap, currentDataRow, FieldType.Note);
		if (parsedNote.GetKind() == ResultState.Success && parsedNote.Value.HasValue())
		{
			var tradeNote = new TradingNote();
			tradeNote.Text = parsedNote.Value.Value;
			tradeBase.TradingNotes.Add(tradeNote);
		}
		else if (parsedNote.GetKind() == ResultState.Failure)
			AddErrorToErrors(errors, fieldTypeToColumnToFieldMap, rowNum, FieldType.Note, parsedNote.GetError());
		
	}

	/// <summary>
	/// Sets PositionType from the row, falling back to defaultPositionType when the column is blank
	/// or unmapped. On an unrecognised word it records an error and leaves PositionType unassigned.
	/// </summary>
	private static void						SetCommonOpenTradeProperties(Dictionary<int, Errors> errors,
											IReadOnlyDictionary<FieldType, ColumnToFieldMap> fieldTypeToColumnToFieldMap,
											DataRow currentDataRow, int rowNum, TradeBase tradeBase,
											PositionType defaultPositionType)
	{
		var parsedPositionType = GetParsedPositionType(fieldTypeToColumnToFieldMap, currentDataRow);
		
		if (parsedPositionType.GetKind() == ResultState.Success)
		{
			if (parsedPositionType.Value.HasValue())
				tradeBase.PositionType = parsedPositionType.Value.Value;
			else
				tradeBase.PositionType = defaultPositionType;	
		}
		else if (parsedPositionType.GetKind() == ResultState.Failure)
			AddErrorToErrors(errors, fieldTypeToColumnToFieldMap, rowNum, FieldType.PositionType,
				parsedPositionType.GetError());
	}

	/// <summary>
	/// Both margin fields are required, so each missing or unparsable one adds a separate error.
	/// The bool must be text that bool.TryParse accepts, such as "true" or "False"; "1" or "yes"
	/// fail.
	/// </summary>
	private static void						SetCommonOpenMarginTradeProperties(Dictionary<int, Errors> errors,
											IReadOnlyDictionary<FieldType, ColumnToFieldMap> fieldTypeToColumnToFieldMap, 
											DataRow currentDataRow, int rowNum, OpenMarginTradeBase tradeBase)
	{
		var parsedIsFixedMargin = GetParsedBool(fieldTypeToColumnToFieldMap, currentDataRow, FieldType.IsFixedMargin);

		if (parsedIsFixedMargin.GetKind() == ResultState.Success)
			tradeBase.IsFixedMargin = parsedIsFixedMargin.Value;
		else
			AddErrorToErrors(errors, fieldTypeToColumnToFieldMap, rowNum, FieldType.IsFixedMargin,
				parsedIsFixedMargin.GetError());
		var parsedLeverageOrMargin = GetParsedDecimal(fieldTypeToColumnToFieldMap, currentDataRow,
			FieldType.LeverageOrMarginPerContract);

		if (parsedLeverageOrMargin.GetKind() == ResultState.Success)
			tradeBase.LeverageOrMarginPerContract = parsedLeverageOrMargin.Value;
		else
			AddErrorToErrors(errors, fieldTypeToColumnToFieldMap, rowNum, FieldType.LeverageOrMarginPerContract,
				parsedLeverageOrMargin.GetError());
	}

	/// <summary>
	/// Fills the futures-only tick fields; each one missing or invalid records its own error.
	/// </summary>
	private static void						SetOpenFutures(Dictionary<int, Errors> errors,
											IReadOnlyDictionary<FieldType, ColumnToFieldMap> fieldTypeToColumnToFieldMap, DataRow currentDataRow,
											int rowNum, OpenFuturesTrade tradeBase)
	{
		var parsedTickSize = GetParsedDecimal(fieldTypeToColumnToFieldMap, currentDataRow,
			FieldType.TickSize);

		if (parsedTickSize.GetKind() == ResultState.Success)
			tradeBase.TickSize = parsedTickSize.Value;
		else
			AddErrorToErrors(errors, fieldTypeToColumnToFieldMap, rowNum, FieldType.TickSize,
				parsedTickSize.GetError());

		var parsedTickValue = GetParsedDecimal(fieldTypeToColumnToFieldMap, currentDataRow,
			FieldType.TickValue);

		if (parsedTickValue.GetKind() == ResultState.Success)
			tradeBase.TickValue = parsedTickValue.Value;
		else
			AddErrorToErrors(errors, fieldTypeToColumnToFieldMap, rowNum, FieldType.TickValue,
				parsedTickValue.GetError());
	}

	/// <summary>
	/// Fills the forex-only lot size, required like the other decimal fields.
	/// </summary>
	private static void						SetOpenForex(Dictionary<int, Errors> errors,
											IReadOnlyDictionary<FieldType, ColumnToFieldMap> fieldTypeToColumnToFieldMap, DataRow currentDataRow,
											int rowNum, OpenForexTrade tradeBase)
	{
		var parsedLotSize = GetParsedDecimal(fieldTypeToColumnToFieldMap, currentDataRow,
			FieldType.LotSize);

		if (parsedLotSize.GetKind() == ResultState.Success)
			tradeBase.LotSize = parsedLotSize.Value;
		else
			AddErrorToErrors(errors, fieldTypeToColumnToFieldMap, rowNum, FieldType.LotSize,
				parsedLotSize.GetError());
	}

	/// <summary>
	/// Adds one message per failed field to the row's Errors entry, creating that entry on the
	/// first failure for the row. The wrapped Failure is kept alongside the message.
	/// </summary>
	private static void						AddErrorToErrors(Dictionary<int, Errors> errors,
											IReadOnlyDictionary<FieldType, ColumnToFieldMap> fieldTypeToColumnToFieldMap 
											, int rowNum , FieldType fieldType , Failure error)
	{
		if (!errors.TryGetValue(rowNum, out var err))
		{
			err = new Errors();
			errors.Add(rowNum, err);
		}

		// When the field is mapped, the message is formatted with the source column name and the
		// field's display name. Otherwise, as for a required field with no map, only the display
		// name is available.
		if (fieldTypeToColumnToFieldMap.TryGetValue(fieldType, out var columnToFieldMap))
		{
			var msg1 = StringResolver.GetString(-997494271);

			var column1 = columnToFieldMap.ColumnName;

			var parameter1 = EnumDisplayCache.GetEnumDisplay(fieldType);

			var msg = string.Format(msg1, column1, parameter1.Display);

			err.AddError(msg, error);
		}
		else
		{
			var msg1 = StringResolver.GetString(-997494046);

			var parameter1 = EnumDisplayCache.GetEnumDisplay(fieldType);

			var msg = string.Format(msg1, parameter1.Display);

			err.AddError(msg, error);
		}

	}

	/// <summary>
	/// These typed getters only choose the parser and whether the field is optional: GetNullable
	/// treats absence as empty, and GetNonNullable treats it as an error.
	/// </summary>
	private static EvaluationResult<OptionalValue<PositionType>>
											GetParsedPositionType(
												IReadOnlyDictionary<FieldType, ColumnToFieldMap>
													fieldTypeToColumnToFieldMap, DataRow currentDataRow)
	{
		var parsedPositionType = GetNullable<PositionType>(fieldTypeToColumnToFieldMap, currentDataRow, FieldType.PositionType,
			ParsePositionType);
		return parsedPositionType;
	}

	private static EvaluationResult<OptionalValue<InstrumentType>>
											GetInstrumentType(
												IReadOnlyDictionary<FieldType, ColumnToFieldMap>
													fieldTypeToColumnToFieldMap, DataRow currentDataRow)
	{
		var parsedInstrumentType = GetNullable<InstrumentType>(fieldTypeToColumnToFieldMap, currentDataRow, FieldType.InstrumentType,
			ParseInstrumentType);
		return parsedInstrumentType;
	}

	private static EvaluationResult<TradeTransactionType>
											GetTransactionType(
												IReadOnlyDictionary<FieldType, ColumnToFieldMap> fieldTypeToColumnToFieldMap,
												DataRow currentDataRow)
	{
		var parsedTransactionType = GetNonNullable<TradeTransactionType>(fieldTypeToColumnToFieldMap, currentDataRow, FieldType.TransactionType,
			ParseTransactionType);
		return parsedTransactionType;
	}

	private static EvaluationResult<string>
											GetParsedString(IReadOnlyDictionary<FieldType, ColumnToFieldMap> fieldTypeToColumnToFieldMap,
												DataRow currentDataRow, FieldType fieldType)
	{
		var parsed = GetNonNullable<string>(fieldTypeToColumnToFieldMap, currentDataRow, fieldType, ParseString);
		return parsed;
	}

	private static EvaluationResult<OptionalValue<string>>
											GetParsedNullableString(
												IReadOnlyDictionary<FieldType, ColumnToFieldMap>
													fieldTypeToColumnToFieldMap,
												DataRow currentDataRow, FieldType fieldType)
	{
		var parsed = GetNullable<string>(fieldTypeToColumnToFieldMap, currentDataRow, fieldType, ParseString);
		return parsed;
	}

	private static EvaluationResult<decimal>
											GetParsedDecimal(
												IReadOnlyDictionary<FieldType, ColumnToFieldMap> fieldTypeToColumnToFieldMap,
												DataRow currentDataRow, FieldType fieldType)
	{
		var parsed = GetNonNullable<decimal>(fieldTypeToColumnToFieldMap, currentDataRow, fieldType, ParseDecimal);
		return parsed;
	}

	private static EvaluationResult<OptionalValue<decimal>>
	GetParsedNullableDecimal(
		IReadOnlyDictionary<FieldType, ColumnToFieldMap> fieldTypeToColumnToFieldMap,
		DataRow currentDataRow, FieldType fieldType)
	{
		var parsed = GetNullable<decimal>(fieldTypeToColumnToFieldMap, currentDataRow, fieldType, ParseDecimal);
		return parsed;
	}

	private static EvaluationResult<bool>
											GetParsedBool(
												IReadOnlyDictionary<FieldType, ColumnToFieldMap> fieldTypeToColumnToFieldMap,
												DataRow currentDataRow, FieldType fieldType)
	{
		var parsed = GetNonNullable<bool>(fieldTypeToColumnToFieldMap, currentDataRow, fieldType, ParseBool);
		return parsed;
	}

	private static EvaluationResult<DateTime>
											GetParsedDateTime(
												IReadOnlyDictionary<FieldType, ColumnToFieldMap> fieldTypeToColumnToFieldMap,
												DataRow currentDataRow, FieldType fieldType)
	{
		var parsed = GetNonNullable<DateTime>(fieldTypeToColumnToFieldMap, currentDataRow, fieldType, ParseDateTime);
		return parsed;
	}

	/// <summary>
	/// Required-field parse. It has three failure cases, each producing a formatted Failure naming
	/// the field: no map for the field, a blank cell, or text the parser rejects. For the rejected
	/// case, the message also includes the raw text.
	/// </summary>
	private static EvaluationResult<T>
											GetNonNullable<T>(IReadOnlyDictionary<FieldType, ColumnToFieldMap> fieldTypeToColumnToFieldMap,
												DataRow currentDataRow, FieldType fieldType,
												Func<string, string, OptionalValue<T>> parse)
	{
		if (fieldTypeToColumnToFieldMap.TryGetValue(fieldType, out var columnToFieldMap))
		{
			// DBNull.ToString() gives an empty string, so database nulls count as blank here.
			var valueStr = currentDataRow[columnToFieldMap.ColumnName].ToString();
			if (!string.IsNullOrWhiteSpace(valueStr))
			{
				// ParameterValue from the map is passed to every parser; only ParseDateTime reads
				// it.
				var result = parse(valueStr, columnToFieldMap.ParameterValue);
				if (result.HasValue())
					return EvaluationResultFactory.Wrap<T>(result.Value);

				var errorMessage1 = StringResolver.GetString(-997494057);

				var parameter1 = EnumDisplayCache.GetEnumDisplay(fieldType);

				var message = string.Format(errorMessage1, parameter1.Display, valueStr);

				return new Failure(message);
			}

			var errorMessage2 = StringResolver.GetString(-997494127);

			var parameter3 = EnumDisplayCache.GetEnumDisplay(fieldType);

			return new Failure(string.Format(errorMessage2, parameter3.Display));
		}

		var errorMessage3 = StringResolver.GetString(-997493897);

		var parameter4 = EnumDisplayCache.GetEnumDisplay(fieldType);

		return new Failure(string.Format(errorMessage3, parameter4.Display));
	}

	/// <summary>
	/// Optional-field parse. An unmapped field or a blank cell gives a successful empty result.
	/// Only non-blank text that the parser rejects becomes a Failure, and that message matches the
	/// one GetNonNullable builds.
	/// </summary>
	private static EvaluationResult<OptionalValue<T>>
											GetNullable<T>(
												IReadOnlyDictionary<FieldType, ColumnToFieldMap> fieldTypeToColumnToFieldMap,
												DataRow currentDataRow, FieldType fieldType,
												Func<string, string, OptionalValue<T>> parse)
	{
		if (fieldTypeToColumnToFieldMap.TryGetValue(fieldType, out var columnToFieldMap))
		{
			var valueStr = currentDataRow[columnToFieldMap.ColumnName].ToString();
			if (!string.IsNullOrWhiteSpace(valueStr))
			{
				var result = parse(valueStr, columnToFieldMap.ParameterValue);
				// The OptionalValue is wrapped as-is, so callers unwrap twice: once for the result
				// and once for the optional value.
				if (result.HasValue())
					return EvaluationResultFactory.Wrap<OptionalValue<T>>(result);

				var errorMessage1 = StringResolver.GetString(-997494057);

				var parameter1 = EnumDisplayCache.GetEnumDisplay(fieldType);

				var message = string.Format(errorMessage1, parameter1.Display, valueStr);

				return new Failure(message);
			}
		}

		// Reached for both an unmapped field and a blank cell; callers then apply their own
		// defaults.
		return new EvaluationResult<OptionalValue<T>>(ResultFactory.Empty());
	}

	/// <summary>
	/// Matches the trimmed text case-insensitively against four resolved strings. No match returns
	/// empty, which GetNullable turns into a Failure because the text was non-blank.
	/// </summary>
	private static OptionalValue<InstrumentType> ParseInstrumentType(string value, string parameterValue)
	{
		value = value.Trim();

		if (value.Equals(StringResolver.GetString(-997515920), StringComparison.OrdinalIgnoreCase))
			return InstrumentType.Share;
		if (value.Equals(StringResolver.GetString(-997515943), StringComparison.OrdinalIgnoreCase))
			return InstrumentType.ShareMargin;
		if (value.Equals(StringResolver.GetString(-997515985), StringComparison.OrdinalIgnoreCase))
			return InstrumentType.Forex;
		if (value.Equals(StringResolver.GetString(-997515964), StringComparison.OrdinalIgnoreCase))
			return InstrumentType.Futures;

		return ResultFactory.Empty();
	}

	/// <summary>
	/// Two accepted spellings map to each position; comparison is case-insensitive after trimming.
	/// </summary>
	private static OptionalValue<PositionType> ParsePositionType(string value, string parameterValue)
	{
		value = value.Trim();

		if (value.Equals(StringResolver.GetString(-997496541), StringComparison.OrdinalIgnoreCase)
			|| value.Equals(StringResolver.GetString(-997493937), StringComparison.OrdinalIgnoreCase))
			return PositionType.Long;
		if (value.Equals(StringResolver.GetString(-997493945), StringComparison.OrdinalIgnoreCase)
			|| value.Equals(StringResolver.GetString(-997493965), StringComparison.OrdinalIgnoreCase))
			return PositionType.Short;

		return ResultFactory.Empty();
	}

	/// <summary>
	/// Two accepted spellings map to each direction. The checks run in order, so text matching both
	/// a Buy and a Sell spelling resolves to Buy.
	/// </summary>
	private static OptionalValue<TradeTransactionType> ParseTransactionType(string value, string parameterValue)
	{
		value = value.Trim();

		if (value.Equals(StringResolver.GetString(-997493973), StringComparison.OrdinalIgnoreCase)
			|| value.Equals(StringResolver.GetString(-997493979), StringComparison.OrdinalIgnoreCase))
			return TradeTransactionType.Buy;
		if (value.Equals(StringResolver.GetString(-997493987), StringComparison.OrdinalIgnoreCase)
			|| value.Equals(StringResolver.GetString(-997493965), StringComparison.OrdinalIgnoreCase))
			return TradeTransactionType.Sell;

		return ResultFactory.Empty();
	}

	/// <summary>
	/// NumberStyles.Number permits surrounding whitespace, a leading or trailing sign, a decimal
	/// point and comma group separators, but no currency symbol; "$5" fails.
	/// </summary>
	private static OptionalValue<decimal> ParseDecimal(string value, string parameterValue)
	{
		if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var d))
			return d;

		return ResultFactory.Empty();
	}

	private static OptionalValue<bool> ParseBool(string value, string parameterValue)
	{
		if (bool.TryParse(value, out bool d))
			return d;

		return ResultFactory.Empty();
	}

	/// <summary>
	/// The map's ParameterValue selects the date order. Only a case-insensitive match to one
	/// resolved string gives month-day-year; a null or any other value gives day-month-year. Under
	/// day-month-year, "03/04/2020" reads as 3 April.
	/// </summary>
	private static OptionalValue<DateTime> ParseDateTime(string value, string parameterValue)
	{
		DateParser.DateOrder dateOrder;

		if (string.Equals(parameterValue, StringResolver.GetString(-997493994), StringComparison.OrdinalIgnoreCase))
			dateOrder = DateParser.DateOrder.MonthDayYear;
		else
			dateOrder = DateParser.DateOrder.DayMonthYear;

		if (DateParser.TryParseDateTimeWithTime(value, dateOrder, out DateTime d))
			return d;

		return ResultFactory.Empty();
	}

	/// <summary>
	/// Returns the text untouched. Callers have already rejected blank input, so untrimmed but
	/// non-blank text is accepted as is.
	/// </summary>
	private static OptionalValue<string> ParseString(string value, string parameterValue)
	{
		return value;
	}
}
