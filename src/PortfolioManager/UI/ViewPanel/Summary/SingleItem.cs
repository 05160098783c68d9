/*
 * Pairs a label with a value descriptor for one summary entry and serves as the base of
 * CollectionItem. The FilterDescriptor is stored through its IDescribedValue view.
 */
namespace PortfolioManager.UI.ViewPanel.Summary
{
	public class SingleItem<ObjectT, ValuePropertyT> : ILabelValue
	{
		private readonly IDescribed label;
		private readonly IDescribedValue value;

		public SingleItem(IDescribed label, FilterDescriptor<ObjectT, ValuePropertyT> value)
		{
			this.label = label;
			this.value = value;
		}

		#region ILabelValue Members

		public IDescribed Label => this.label;

		public IDescribedValue Value => this.value;

		#endregion
	}
}
