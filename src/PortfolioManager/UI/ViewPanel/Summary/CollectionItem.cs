/*
 * Describes a summary entry that lists a collection property of ObjectT, pairing a label for the
 * whole collection with a label and value descriptor applied to each ItemT.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace PortfolioManager.UI.ViewPanel.Summary
{
	public class CollectionItem<ObjectT, ItemT, ValuePropertyT> : SingleItem<ItemT, ValuePropertyT>, IItemsView, ILabelValue
	{
		private readonly IDescribed itemsLabel;
		private readonly string itemsPropertyPath;

		public CollectionItem(IDescribed itemsLabel, Expression<Func<ObjectT, IEnumerable<ItemT>>> itemsProperty, IDescribed itemLabel, FilterDescriptor<ItemT, ValuePropertyT> itemValue) : base(itemLabel, itemValue)
		{
			this.itemsLabel = itemsLabel;
			// The collection selector is stored as a path string, while the per-item label and
			// value go to the SingleItem base.
			this.itemsPropertyPath = ReflectionHelper.GetPropertyName(itemsProperty);
		}

		#region IItemsView Members

		public IDescribed ItemsLabel => this.itemsLabel;

		public string ItemsPropertyPath => this.itemsPropertyPath;

		#endregion
	}
}
