/*
 * Describes a text label bound to a property of ObjectT, with an optional format string; the
 * selector becomes a path string at construction. ClickableTextPropertyBindingLabel extends it
 * with a click command.
 */
using System;
using System.Linq.Expressions;

namespace PortfolioManager.UI.ViewPanel.Summary
{
	public class TextPropertyBindingLabel<ObjectT, PropertyT> : IPropertyFormat, IDescribed
	{
		private readonly string description, propertyPath, stringFormat;

		public TextPropertyBindingLabel(string description, Expression<Func<ObjectT, PropertyT>> propertyPath, string stringFormat = null)
		{
			this.description = description;
			this.propertyPath = ReflectionHelper.GetPropertyName(propertyPath);
			this.stringFormat = stringFormat;
		}

		#region IPropertyFormat Members

		public string Description => this.description;

		public string PropertyPath => this.propertyPath;

		public string StringFormat => this.stringFormat;

		#endregion
	}
}
