/*
 * Immutable pair of a description and a fixed HTML string, both given at construction and returned
 * unchanged.
 */
namespace PortfolioManager.UI.ViewPanel.Summary
{
	public class HtmlLabel : IHtmlText, IDescribed
	{
		private readonly string description, html;

		public HtmlLabel(string description, string html)
		{
			this.description = description;
			this.html = html;
		}

		#region IHtmlText Members

		public string Description => this.description;

		public string Html => this.html;

		#endregion
	}
}
