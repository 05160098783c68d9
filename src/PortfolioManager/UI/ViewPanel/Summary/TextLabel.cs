/*
 * Immutable pair of a description and a fixed plain-text string, both given at construction and
 * returned unchanged.
 */
namespace PortfolioManager.UI.ViewPanel.Summary
{
	public class TextLabel : ITextLabel, IDescribed
	{
		private readonly string description, text;

		public TextLabel(string description, string text)
		{
			this.description = description;
			this.text = text;
		}

		#region ITextLabel Members

		public string Description => this.description;

		public string Text => this.text;

		#endregion
	}
}
