/*
 * Describes a label whose HTML content is bound to a property of ObjectT; the selector becomes a
 * path string once at construction and is kept with its description.
 */
using System;
using System.Linq.Expressions;

namespace PortfolioManager.UI.ViewPanel.Summary
{
	public class HtmlPropertyBindingLabel<ObjectT, PropertyT> : IPropertyPathHolder, IDescribed
	{
		private readonly string description, propertyPath;

		public HtmlPropertyBindingLabel(string description, Expression<Func<ObjectT, PropertyT>> propertyPath)
		{
			this.description = description;
			this.propertyPath = ReflectionHelper.GetPropertyName(propertyPath);
		}

		#region IPropertyPathHolder Members

		public string Description => this.description;

		public string PropertyPath => this.propertyPath;

		#endregion
	}
}
