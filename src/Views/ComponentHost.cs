/*
 * Hosts user-control content defined in markup; the constructor only loads that markup through
 * InitializeComponent.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using PortfolioManager.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Views
{
    public sealed partial class ComponentHost : NotifyingUserControl
    {
        public ComponentHost()
        {
            this.InitializeComponent();
        }
    }
}
