using FluentValidation;
using PortfolioManager.DatabaseModel;

/// <summary>
/// The rules of a closing trade object, run by CloseTradeBaseObjectValidator before it checks the
/// sell quantities; a trade type with rules of its own derives from it.
/// </summary>
public class CloseTradeRules<T> : AbstractValidator<T> where T : CloseTradeBaseObject
{
}
