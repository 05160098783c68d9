/*
 * Exposes a sequence of operation outcomes to a view model host as an observable list, built from
 * the sequence passed to the constructor.
 */
using System.Collections.Generic;

public sealed class StatusReport : ModelHolderBase<IViewModelHost>
{
    private readonly ObservableList<OperationOutcome> statusMessages;

    public StatusReport(IViewModelHost host, IEnumerable<OperationOutcome> statusMessages)
        : base(host)
    {
        this.statusMessages = new ObservableList<OperationOutcome>(statusMessages);
    }

    public ObservableList<OperationOutcome> StatusMessages
    {
        get { return this.statusMessages; }
    }
}
