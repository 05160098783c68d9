namespace PortfolioManager.Formula.Core
{
    /// <summary>
    /// Marks a formula function type. Such a type declares static Name, Description and
    /// ParameterNames, a static Evaluate taking the business model state and the formula's
    /// arguments, and a static CreateEvaluateDelegate binding Evaluate to a state.
    /// </summary>
    public interface IFunction
    {
    }
}
