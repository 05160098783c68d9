/*
 * Describes a summary label whose text is bound to a formatted property and which also runs a
 * command when clicked, passing the value of a second property as the command parameter. Both
 * property selectors are turned into path strings once, at construction, and are then only read
 * back through getters.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Input;

namespace PortfolioManager.UI.ViewPanel.Summary
{
	public class ClickableTextPropertyBindingLabel<ObjectT, PropertyT, CommandParameterPropertyT> : TextPropertyBindingLabel<ObjectT, PropertyT>, IClickableLabel, ILabelCommandSource, IPropertyFormat, IDescribed
	{
		private readonly string labelClickCommandParameterPropertyPath;
		private readonly ICommand labelClickCommand;

		public ClickableTextPropertyBindingLabel(string description, Expression<Func<ObjectT, PropertyT>> propertyPath, string stringFormat, Expression<Func<ObjectT, CommandParameterPropertyT>> labelClickCommandParameterProperty, ICommand labelClickCommand) : base(description, propertyPath, stringFormat)
		{
			// Only the resulting path string is kept; the selector expression itself is not
			// stored.
			this.labelClickCommandParameterPropertyPath = ReflectionHelper.GetPropertyName(labelClickCommandParameterProperty);
			this.labelClickCommand = labelClickCommand;
		}

		#region IClickableLabel Members

		public string LabelClickCommandParameterPropertyPath => this.labelClickCommandParameterPropertyPath;

		public ICommand LabelClickCommand => this.labelClickCommand;

		#endregion
	}
}
