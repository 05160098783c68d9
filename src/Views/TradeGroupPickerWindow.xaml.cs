/*
 * User control for choosing a trade group. The host binds the candidate groups to
 * TradeGroupObjects and the chosen group to SelectedTradeGroupObject, both dependency properties.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using PortfolioManager.DatabaseModel;
#pragma warning disable 1591
namespace Views
{
    [SuppressMessage( "ReSharper", "UnusedMember.Global" )]
    public sealed partial class TradeGroupPickerWindow : NotifyingUserControl
    {
        public TradeGroupPickerWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so it defaults to null and bindings to it are one-way
        /// unless a binding sets otherwise.
        /// </summary>
        public static readonly DependencyProperty TradeGroupObjectsProperty =
            DependencyProperty.Register( "TradeGroupObjects", typeof( IEnumerable<TradeGroupObject> ), typeof( TradeGroupPickerWindow ) );

        public IEnumerable<TradeGroupObject> TradeGroupObjects
        {
            get => ( IEnumerable<TradeGroupObject> ) GetValue( TradeGroupObjectsProperty );
            set => SetValue( TradeGroupObjectsProperty, value );
        }

        /// <summary>
        /// Binds two-way by default, so a selection made in the control flows back to the host's
        /// bound property without Mode=TwoWay in XAML.
        /// </summary>
        public static readonly DependencyProperty SelectedTradeGroupObjectProperty =
            DependencyProperty.Register( "SelectedTradeGroupObject", typeof( TradeGroupObject ), typeof( TradeGroupPickerWindow ),
                new FrameworkPropertyMetadata( null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault ) );

        public TradeGroupObject SelectedTradeGroupObject
        {
            get => ( TradeGroupObject ) GetValue( SelectedTradeGroupObjectProperty );
            set => SetValue( SelectedTradeGroupObjectProperty, value );
        }
    }
}
