/*
 * User control that exposes a text alignment and a collection of trade group objects as dependency
 * properties for its markup to bind. The CLR properties only wrap GetValue and SetValue, so
 * bindings and setters share one stored value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PortfolioManager.DatabaseModel;

namespace Views
{
	public sealed partial class TradeGroupPanel : NotifyingUserControl
	{
		public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register(StringResolver.GetString(-997536616), typeof(TextAlignment), typeof(TradeGroupPanel), new PropertyMetadata(TextAlignment.Left));

		/// <summary>
		/// The default is an empty sequence shared by all instances, so the getter returns an empty
		/// collection rather than null until a value is assigned.
		/// </summary>
		public static readonly DependencyProperty TradeGroupObjectsProperty = DependencyProperty.Register(StringResolver.GetString(-997506247), typeof(ICollection<TradeGroupObject>), typeof(TradeGroupPanel), new PropertyMetadata(Enumerable.Empty<TradeGroupObject>()));

		public TradeGroupPanel()
		{
			InitializeComponent();
		}

		public TextAlignment TextAlignment
		{
			get { return (TextAlignment)GetValue(TextAlignmentProperty); }
			set { SetValue(TextAlignmentProperty, value); }
		}

		public ICollection<TradeGroupObject> TradeGroupObjects
		{
			get { return (ICollection<TradeGroupObject>)GetValue(TradeGroupObjectsProperty); }
			set { SetValue(TradeGroupObjectsProperty, value); }
		}
	}
}
