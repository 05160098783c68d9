/*
 * Describes a summary entry that has its own label and value plus nested child entries, so groups
 * can be composed into trees of ILabelValue items.
 */
using System.Linq.Expressions;

namespace PortfolioManager.UI.ViewPanel.Summary
{
	public class ItemGroup<ObjectT, ValuePropertyT> : IItemCollection, ILabelValue
	{
		private readonly ILabelValue[] items;
		private readonly IDescribed label;
		private readonly IDescribedValue value;

		/// <summary>
		/// Children are passed inline through params; with none given, Items is an empty array.
		/// </summary>
		public ItemGroup(IDescribed label, FilterDescriptor<ObjectT, ValuePropertyT> value, params ILabelValue[] items)
		{
			this.label = label;
			this.value = value;
			this.items = items;
		}

		#region IItemCollection Members

		public IDescribed Label => this.label;

		public IDescribedValue Value => this.value;

		public ILabelValue[] Items => this.items;

		#endregion
	}
}
