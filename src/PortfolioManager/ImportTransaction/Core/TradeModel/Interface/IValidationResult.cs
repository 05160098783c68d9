using PortfolioManager.Util;

namespace PortfolioManager.ImportTransaction.Core.TradeModel.Interface
{
    /// <summary>
    /// An imported trade that carries the errors found while mapping its source row and those found
    /// by its last validation.
    /// </summary>
    public interface IValidationResult
    {
        Errors MappingErrors { get; }

        Errors ValidationErrors { get; }

        bool Validate();
    }
}
