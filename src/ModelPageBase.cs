using System;
using System.Collections.Generic;
using System.Windows;
using PortfolioManager.Threading;

/// <summary>
/// A view model whose result is a set of objects, each shown through the rule registered for its
/// type. Rules are added once when the page is built; every loaded object is then handed to the
/// first rule whose target type it has.
/// </summary>
public abstract class ModelPageBase : ViewModelBase<IEnumerable<object>>
{
    private readonly List<BindingDescriptor> m_Rules = new List<BindingDescriptor>();

    protected ModelPageBase(Window window, BackgroundTaskQueue backgroundTaskQueue)
        : base(window, backgroundTaskQueue)
    {
    }

    protected void AddRule(BindingDescriptor rule)
    {
        m_Rules.Add(rule);
    }

    /// <summary>
    /// An object no rule is registered for is not shown.
    /// </summary>
    protected void NotifyObjectChanged(object item)
    {
        foreach (BindingDescriptor rule in m_Rules)
        {
            if (rule.TargetType.IsInstanceOfType(item))
            {
                rule.Bind(item);
                return;
            }
        }
    }
}
