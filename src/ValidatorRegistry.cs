/*
 * Builds a list of window descriptors, seeded with an equity chart descriptor and a report
 * descriptor. The list is exposed as mutable.
 */
using System.Collections.Generic;

public sealed class ValidatorRegistry
{
    private readonly List<IWindowDescriptor> _validators;

    public ValidatorRegistry()
    {
        _validators = new List<IWindowDescriptor>();
        Validators.Add(new EquityChartDescriptor());
        Validators.Add(new ReportDescriptor());
    }

    public List<IWindowDescriptor> Validators => _validators;
}
