/*
 * Within the OpenForexTradeValidity rule set, requires an OpenForexTrade's lot size to be strictly
 * positive, so a lot size of zero fails.
 */
using FluentValidation;
using PortfolioManager.ImportTransaction.Core.TradeModel.Final;

public sealed class OpenForexTradeValidator4 : LeverageValidator<OpenForexTrade> 
{
	public OpenForexTradeValidator4()
	{
		RuleSet(
			nameof(TradeRuleSetConstants.OpenForexTradeValidity),
			() =>
			{
				RuleFor(
					forexTrade => forexTrade.LotSize)
                        .GreaterThan(0)
					.WithName(nameof(OpenForexTrade.LotSize));
			});
	}
}
