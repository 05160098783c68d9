/*
 * User control that offers trade group union objects and keeps two copies of the selection in
 * step: a typed list and an object list, both bound two-way by default. A change to either copy
 * triggers a callback that rebuilds the other copy from it. Null or empty input becomes a new
 * empty list. Two static flags, set around each copy, stop the mirrored write from bouncing back.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Collections.Generic;
using System.Linq.Expressions;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Printing;
using DevExpress.Xpo;
using DevExpress.Xpf.Core.Native;
using PortfolioManager.DatabaseModel;

namespace Views {
	public partial class TradeGroupSelector : NotifyingUserControl {

		public TradeGroupSelector() {
			this.InitializeComponent();
		}

		/// <summary>
		/// The items to choose from; it is registered without metadata, so changing it runs no
		/// callback.
		/// </summary>
		public static readonly System.Windows.DependencyProperty TradeGroupUnionObjectsProperty = System.Windows.DependencyProperty.Register(StringResolver.GetString(-997506271), typeof(System.Collections.Generic.IEnumerable<PortfolioManager.DatabaseModel.TradeGroupUnionObject>), typeof(TradeGroupSelector));
		
		/// <summary>
		/// Object-typed copy of the selection; its changes flow into
		/// SelectedTradeGroupUnionObjects.
		/// </summary>
		public static readonly System.Windows.DependencyProperty IntermediateSelectedTradeGroupUnionObjectsProperty = System.Windows.DependencyProperty.Register(StringResolver.GetString(-997531644), typeof(System.Collections.Generic.IList<object>), typeof(TradeGroupSelector), new System.Windows.FrameworkPropertyMetadata(null, System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new System.Windows.PropertyChangedCallback(IntermediateSelectedTradeGroupUnionObjectsPropertyChangedCallback)));
		
		/// <summary>
		/// True while the intermediate callback writes the typed selection. It is static, so every
		/// TradeGroupSelector instance shares it.
		/// </summary>
		private static bool _intermediateSelectionUpdating = false;
		
		public static readonly System.Windows.DependencyProperty SelectedTradeGroupUnionObjectsProperty = System.Windows.DependencyProperty.Register(StringResolver.GetString(-997531433), typeof(System.Collections.Generic.IList<PortfolioManager.DatabaseModel.TradeGroupUnionObject>), typeof(TradeGroupSelector), new System.Windows.FrameworkPropertyMetadata(null, System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new System.Windows.PropertyChangedCallback(SelectedTradeGroupUnionObjectsPropertyChangedCallback)));
		
		/// <summary>
		/// True while the typed-selection callback writes the intermediate list; it is also static
		/// and shared.
		/// </summary>
		private static bool _selectionUpdating = false;
		
		public System.Collections.Generic.IEnumerable<PortfolioManager.DatabaseModel.TradeGroupUnionObject> TradeGroupUnionObjects {
			get {
				return ((System.Collections.Generic.IEnumerable<PortfolioManager.DatabaseModel.TradeGroupUnionObject>)(this.GetValue(TradeGroupUnionObjectsProperty)));
			}
			set {
				this.SetValue(TradeGroupUnionObjectsProperty, value);
			}
		}
		
		public System.Collections.Generic.IList<object> IntermediateSelectedTradeGroupUnionObjects {
			get {
				return ((System.Collections.Generic.IList<object>)(this.GetValue(IntermediateSelectedTradeGroupUnionObjectsProperty)));
			}
			set {
				this.SetValue(IntermediateSelectedTradeGroupUnionObjectsProperty, value);
			}
		}
		
		private static void IntermediateSelectedTradeGroupUnionObjectsPropertyChangedCallback(System.Windows.DependencyObject dependencyObject, System.Windows.DependencyPropertyChangedEventArgs eventArgs) {
			// Skipped when the typed-selection callback caused this change. Example: setting the
			// typed selection to two items sets _selectionUpdating and writes a two-item object
			// list. This callback then returns without writing back.
			if (!_selectionUpdating) {
				_intermediateSelectionUpdating = true;
				TradeGroupSelector selector = ((TradeGroupSelector)(dependencyObject));
				if (selector.IntermediateSelectedTradeGroupUnionObjects != null && selector.IntermediateSelectedTradeGroupUnionObjects.Count > 0) {
					// Each element is cast to TradeGroupUnionObject, so any other object type
					// throws when the cast sequence is enumerated.
					selector.SelectedTradeGroupUnionObjects = CollectionExtensions.AsReusable<PortfolioManager.DatabaseModel.TradeGroupUnionObject>(selector.IntermediateSelectedTradeGroupUnionObjects.Cast<PortfolioManager.DatabaseModel.TradeGroupUnionObject>());
				}
				else {
					// Null or empty input yields a new empty list, so this callback never leaves
					// the typed selection null.
					selector.SelectedTradeGroupUnionObjects = new List<PortfolioManager.DatabaseModel.TradeGroupUnionObject>();
				}
				// Cleared only after the assignment, so the typed-selection callback it triggers
				// sees the flag and skips.
				_intermediateSelectionUpdating = false;
			}
		}
		
		public System.Collections.Generic.IList<PortfolioManager.DatabaseModel.TradeGroupUnionObject> SelectedTradeGroupUnionObjects {
			get {
				return ((System.Collections.Generic.IList<PortfolioManager.DatabaseModel.TradeGroupUnionObject>)(this.GetValue(SelectedTradeGroupUnionObjectsProperty)));
			}
			set {
				this.SetValue(SelectedTradeGroupUnionObjectsProperty, value);
			}
		}
		
		private static void SelectedTradeGroupUnionObjectsPropertyChangedCallback(System.Windows.DependencyObject dependencyObject, System.Windows.DependencyPropertyChangedEventArgs eventArgs) {
			// Mirror of the intermediate callback, guarded by the other flag.
			if (!_intermediateSelectionUpdating) {
				_selectionUpdating = true;
				TradeGroupSelector selector = ((TradeGroupSelector)(dependencyObject));
				if (selector.SelectedTradeGroupUnionObjects != null && selector.SelectedTradeGroupUnionObjects.Count > 0) {
					// Upcasting to object cannot fail, unlike the reverse direction.
					selector.IntermediateSelectedTradeGroupUnionObjects = CollectionExtensions.AsReusable<object>(selector.SelectedTradeGroupUnionObjects.Cast<object>());
				}
				else {
					selector.IntermediateSelectedTradeGroupUnionObjects = new List<object>();
				}
				// Cleared after the intermediate callback triggered above has already returned.
				_selectionUpdating = false;
			}
		}
	}
}
