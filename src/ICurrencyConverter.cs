/*
 * Converts a money amount into another currency as of a given date and time.
 */
using PortfolioManager.BusinessModel;
using System;

public interface ICurrencyConverter
{
    Money Convert(Money money, Currency currency, DateTime dateTime);
}
