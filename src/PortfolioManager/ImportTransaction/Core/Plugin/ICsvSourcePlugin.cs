using System;
using System.Threading;

namespace PortfolioManager.ImportTransaction.Core.Plugin
{
    /// <summary>
    /// Responsible for getting the csv text.
    /// </summary>
    public interface ICsvSourcePlugin
    {
        /// <summary>
        /// Reports loading progress through the callback and takes a token so the caller can cancel
        /// a long fetch.
        /// </summary>
        EvaluationResult<string> GetCsvText(CancellationToken cancellationToken, Action<string> updateLoadingMessage);
    }
}
