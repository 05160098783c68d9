/*
 * Holds three separate pieces: a FluentValidation validator for ticker symbol input, a window base
 * that runs subclass cleanup when it closes and reports failures, and a formula engine node that
 * wraps a constant string. The validator's rules all sit in one named rule set, so they run only
 * when a caller asks for that set. All user-facing text comes from StringResolver lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PortfolioManager.UI.Window.Ticker;
using PortfolioManager.DatabaseModel;
using PortfolioManager.BusinessModel;
using FluentValidation;
using Views;

public sealed class InputTickerSymbolsModelValidator2 : AbstractValidator<InputTickerSymbolsModel>
{
    public InputTickerSymbolsModelValidator2()
    {
        RuleSet(StringResolver.GetString(-997508982),
            () =>
            {
                RuleFor(a => a.SelectedMarketObject).NotNull().WithName(StringResolver.GetString(-997518054));

                // Currency pairs need an FX market, and every other ticker type needs an Ordinary
                // market (next rule); the message names both the selected market type and the
                // ticker type.
                RuleFor(a => a.SelectedMarketObject).NotNull().Must(a => a.MarketType == MarketType.FX)
                    .When(a => a.TickerType == TickerType.CurrencyPair)
                    .WithMessage(a => string.Format(StringResolver.GetString(-997596120), EnumDisplayCache.GetEnumDisplay(a.SelectedMarketObject.MarketType).Display, EnumDisplayCache.GetEnumDisplay(a.TickerType).Display));

                RuleFor(a => a.SelectedMarketObject).NotNull().Must(a => a.MarketType == MarketType.Ordinary)
                    .When(a => !(a.TickerType == TickerType.CurrencyPair))
                    .WithMessage(a => string.Format(StringResolver.GetString(-997596120), EnumDisplayCache.GetEnumDisplay(a.SelectedMarketObject.MarketType).Display, EnumDisplayCache.GetEnumDisplay(a.TickerType).Display));

                // Null is caught by NotNull, and Length then requires between 1 and 65536
                // characters.
                RuleFor(a => a.TickerSymbols).NotNull().Length(1, 65536).WithName(StringResolver.GetString(-997595925));
            });
    }
}



public abstract class ErrorHandlingWindow : Views.LoggingWindowBase
{
    protected ErrorHandlingWindow()
    {
        // Subscribing in the constructor lets each subclass instance run its own close actions.
        AttachClosedHandler();
    }

    private void AttachClosedHandler()
    {
        Closed += OnViewClosed;
    }

    private void OnViewClosed(object sender, EventArgs e)
    {
        // Catching here keeps an exception from a subclass's cleanup from leaving the Closed
        // event; it is logged and shown in a dialog.
        try
        {
            ExecuteClosedActions();
        } 
        catch (Exception exception)
        {
            GetLogger().LogError(StringResolver.GetString(-997618418), exception, StringResolver.GetString(-997617081), StringResolver.GetString(-997528989), 25);
            new ErrorDialog(StringResolver.GetString(-997617036), exception, null).ShowDialog();
        }
    }

    /// <summary>
    /// Subclasses override this to release their resources on close; by default it does nothing.
    /// </summary>
    protected virtual void ExecuteClosedActions()
    {
    }

}

internal class StringConstantNode : ScriptObject
{
    public StringConstantNode(FormulaEngine engine, string value) : base(engine)
    {
        DefineProperty(StringResolver.GetString(-997469487), value, true, false, true);
    }

    public override string GetDisplayKind()
    {
        return StringResolver.GetString(-997472284);
    }

    public override string ToString()
    {
        CompositeNameField nameField = GetEngine().GetErrorConstructor().GetPrototypeObject();
        // The text comes from the engine's error constructor prototype, which computes a display
        // value for this node with no arguments.
        return nameField.ComputeDisplayValue(this, ArrayExtensions.Empty).GetValue().ToString();
    }
}
