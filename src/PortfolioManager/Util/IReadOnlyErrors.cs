/*
 * Reports errors without allowing changes to them. It exposes a has-errors flag, failure
 * collections grouped by category name and a message, with change notifications.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace PortfolioManager.Util
{
    public interface IReadOnlyErrors : INotifyPropertyChanged
    {
        bool HasErrors { get; }

        IReadOnlyDictionary<string, NotifyingReadOnlyCollection<Failure>> ErrorsByCategory { get; }

        string ErrorMessage { get; }
    }
}
