using PortfolioManager.Util;

/// <summary>
/// Pairs a command context with the errors collected for it.
/// </summary>
public sealed class CommandWithErrors : ModelHolderBase<CommandContext> {
    private readonly Errors errors;

    public CommandWithErrors(CommandContext dependency, Errors errors) : base(dependency) { this.errors = errors; }
    
    public Errors Errors {
        get { return errors; }
    }
}
