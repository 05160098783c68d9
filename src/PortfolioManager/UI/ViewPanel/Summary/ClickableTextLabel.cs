/*
 * A text label that also carries a click command and the path of the property whose value serves
 * as that command's parameter. The lambda passed in is turned into a property name once in the
 * constructor, and only that string is kept.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Input;

namespace PortfolioManager.UI.ViewPanel.Summary {
    public class ClickableTextLabel<ObjectT, CommandParameterPropertyT> : TextLabel, IClickTarget, ILabelCommandSource, ITextLabel, IDescribed {
        private readonly string labelClickCommandParameterPropertyPath = null;
        private readonly ICommand labelClickCommand = null;

        public ClickableTextLabel(string description, string text, Expression<Func<ObjectT, CommandParameterPropertyT>> labelClickCommandParameterProperty, ICommand labelClickCommand) : base(description, text) {
            // Converts the selector lambda into its property name, so the expression itself is not
            // retained and the path stays fixed for the label's lifetime.
            this.labelClickCommandParameterPropertyPath = ReflectionHelper.GetPropertyName<ObjectT, CommandParameterPropertyT>(labelClickCommandParameterProperty);
            this.labelClickCommand = labelClickCommand;
        }

        public string LabelClickCommandParameterPropertyPath => this.labelClickCommandParameterPropertyPath;

        public ICommand LabelClickCommand => this.labelClickCommand;
    }
}
