/*
 * Changes only the currency label: for example, 100 USD converted to EUR gives 100 EUR.
 */
using System;
using PortfolioManager.BusinessModel;

public sealed class MoneyConverter : ICurrencyConverter
{
	public Money Convert(Money money, Currency currency, DateTime date)
	{
		if (money.Currency.Code == currency.Code)
		{
			return money;
		}

		return new Money(currency, money.Value);
	}
}
