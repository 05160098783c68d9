/*
 * Hands the inherited formula collection property and selected formula property to a
 * DependencyRegistry2, created once in the static constructor; the selector adds no members of its
 * own.
 */
namespace Views
{
    using System.Windows;

    public sealed class BrokerageFormulaSelector : BrokerageFormulaControl
    {
        private static readonly DependencyRegistry2 registry;

        static BrokerageFormulaSelector()
        {
            registry = new DependencyRegistry2(typeof(BrokerageFormulaSelector), BrokerageFormulaControl.BrokerageFormulaObjectsProperty, new DependencyProperty[] { BrokerageFormulaControl.SelectedBrokerageFormulaObjectProperty });
        }
    }
}
