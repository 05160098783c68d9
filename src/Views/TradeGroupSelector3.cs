/*
 * A user control that offers a bindable collection of trade group union objects and exposes the
 * chosen one. The collection flows in one-way, while the selection binds two-way by default, so a
 * choice made in the control reaches the bound source without Mode=TwoWay.
 */
using System.Collections.Generic;
using System.Windows;
using PortfolioManager.DatabaseModel;

namespace Views
{
    public sealed partial class TradeGroupSelector3 : NotifyingUserControl
    {
        public TradeGroupSelector3()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so it defaults to null and binds one-way.
        /// </summary>
        public static readonly DependencyProperty TradeGroupUnionObjectsProperty = DependencyProperty.Register(StringResolver.GetString(-997506271),
            typeof(IEnumerable<TradeGroupUnionObject>), typeof(TradeGroupSelector3));

        /// <summary>
        /// BindsTwoWayByDefault lets a selection made inside the control update the bound source,
        /// and the default is null when nothing is chosen.
        /// </summary>
        public static readonly DependencyProperty SelectedTradeGroupUnionObjectProperty = DependencyProperty.Register(StringResolver.GetString(-997531523),
            typeof(TradeGroupUnionObject), typeof(TradeGroupSelector3),
            new FrameworkPropertyMetadata(default(TradeGroupUnionObject), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public IEnumerable<TradeGroupUnionObject> TradeGroupUnionObjects
        {
            get => (IEnumerable<TradeGroupUnionObject>) GetValue(TradeGroupUnionObjectsProperty);
            set => SetValue(TradeGroupUnionObjectsProperty, value);
        }

        public TradeGroupUnionObject SelectedTradeGroupUnionObject
        {
            get => (TradeGroupUnionObject) GetValue(SelectedTradeGroupUnionObjectProperty);
            set => SetValue(SelectedTradeGroupUnionObjectProperty, value);
        }
    }
}
