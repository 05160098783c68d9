/*
 * Keeps two bindable selection lists of trade groups in step:
 * IntermediateSelectedTradeGroupObjects, a list of objects, and SelectedTradeGroupObjects, a list
 * of TradeGroupObject. Each property's change callback copies the new value into the other
 * property, casting each element. Static flags stop the copy from bouncing back. Both properties
 * bind two-way by default, so a binding can drive either side.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PortfolioManager.DatabaseModel;

namespace Views {
    public partial class TradeGroupSelector2 : NotifyingUserControl {
        /// <summary>
        /// The pool of trade groups to choose from; no change callback is registered for it.
        /// </summary>
        public static readonly DependencyProperty TradeGroupObjectsProperty = DependencyProperty.Register(
            "TradeGroupObjects", typeof (IEnumerable<TradeGroupObject>), typeof (TradeGroupSelector2));

        public IEnumerable<TradeGroupObject> TradeGroupObjects {
            get { return (IEnumerable<TradeGroupObject>)GetValue(TradeGroupObjectsProperty); }
            set { SetValue(TradeGroupObjectsProperty, value); }
        }

        public static readonly DependencyProperty IntermediateSelectedTradeGroupObjectsProperty = DependencyProperty.Register(
            "IntermediateSelectedTradeGroupObjects", typeof (IList<object>), typeof (TradeGroupSelector2), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIntermediateSelectedTradeGroupObjectsChanged));

        /// <summary>
        /// Static, so shared by all instances; true only while the intermediate callback is writing
        /// SelectedTradeGroupObjects.
        /// </summary>
        private static bool _isSettingIntermediateSelectedTradeGroupObjects = false;

        public IList<object> IntermediateSelectedTradeGroupObjects {
            get { return (IList<object>) GetValue(IntermediateSelectedTradeGroupObjectsProperty); }
            set { SetValue(IntermediateSelectedTradeGroupObjectsProperty, value); }
        }

        private static void OnIntermediateSelectedTradeGroupObjectsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            // For example, setting SelectedTradeGroupObjects to [A, B] runs its callback, which
            // sets this property. This callback then sees the other flag set and returns without
            // writing back.
            if (!_isSettingSelectedTradeGroupObjects) {
                _isSettingIntermediateSelectedTradeGroupObjects = true;

                var selector = (TradeGroupSelector2) d;

                if (selector.IntermediateSelectedTradeGroupObjects != null && selector.IntermediateSelectedTradeGroupObjects.Count > 0) {
                    // Enumerating the cast throws if any element is not a TradeGroupObject.
                    selector.SelectedTradeGroupObjects = CollectionExtensions.AsReusable(selector.IntermediateSelectedTradeGroupObjects.Cast<TradeGroupObject>());
                }
                else {
                    // A null or empty value becomes a new empty list. The other callback still
                    // fires for the new reference, but its flag check skips it.
                    selector.SelectedTradeGroupObjects = new List<TradeGroupObject>();
                }

                _isSettingIntermediateSelectedTradeGroupObjects = false;
            }
        }

        public static readonly DependencyProperty SelectedTradeGroupObjectsProperty = DependencyProperty.Register(
            "SelectedTradeGroupObjects", typeof(IList<TradeGroupObject>), typeof(TradeGroupSelector2), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTradeGroupObjectsChanged));

        private static bool _isSettingSelectedTradeGroupObjects = false;

        public IList<TradeGroupObject> SelectedTradeGroupObjects
        {
            get { return (IList<TradeGroupObject>)GetValue(SelectedTradeGroupObjectsProperty); }
            set { SetValue(SelectedTradeGroupObjectsProperty, value); }
        }

        private static void OnTradeGroupObjectsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (!_isSettingIntermediateSelectedTradeGroupObjects) {
                _isSettingSelectedTradeGroupObjects = true;

                var selector = (TradeGroupSelector2)d;

                // Callbacks fire only when the property value is replaced, not when a list is
                // changed in place, so adding to an existing list is not mirrored.
                if (selector.SelectedTradeGroupObjects != null && selector.SelectedTradeGroupObjects.Count > 0) {
                    selector.IntermediateSelectedTradeGroupObjects = CollectionExtensions.AsReusable(selector.SelectedTradeGroupObjects.Cast<object>());
                }
                else {
                    selector.IntermediateSelectedTradeGroupObjects = new List<object>();
                }

                _isSettingSelectedTradeGroupObjects = false;
            }
        }

        public TradeGroupSelector2() {
            InitializeComponent();
        }
    }
}
