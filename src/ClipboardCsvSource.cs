/*
 * Supplies CSV text for import by reading the Windows clipboard, wrapping any text found as a
 * result and returning a failure when it holds no text.
 */
using System;
using System.Threading;
using System.Windows;
using PortfolioManager.ImportTransaction.Core.Plugin;

public sealed class ClipboardCsvSource : ICsvSourcePlugin
{
    public EvaluationResult<string> GetCsvText(CancellationToken cancellationToken, Action<string> progressAction)
    {
        if(Clipboard.ContainsText()) {
            return EvaluationResultFactory.Wrap(Clipboard.GetText());
        } else { 
            return new Failure(@"Clipboard Empty");
        }
    }
}
