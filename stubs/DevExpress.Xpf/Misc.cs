// Stand-in for the namespaces DevExpress.Xpf.LayoutControl and DevExpress.Mvvm.UI.Interactivity,
// which the program imports but takes nothing from.
namespace DevExpress.Xpf.LayoutControl
{
    /// <summary>The program imports this namespace but takes nothing from it.</summary>
    public static class LayoutControlNamespace
    {
    }
}

namespace DevExpress.Mvvm.UI.Interactivity
{
    /// <summary>The program imports this namespace but takes nothing from it.</summary>
    public static class InteractivityNamespace
    {
    }
}
