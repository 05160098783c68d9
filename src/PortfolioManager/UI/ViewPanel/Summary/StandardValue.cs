/*
 * Value descriptor for a bound property of ObjectT that adds an optional display format and a text
 * to show when the bound value is null. Both are null unless they are given.
 */
using System;
using System.Linq.Expressions;

namespace PortfolioManager.UI.ViewPanel.Summary
{
	public sealed class StandardValue<ObjectT, PropertyT> : FilterDescriptor<ObjectT, PropertyT>, IBindingFormat, IDescribedValue
	{
		private readonly string stringFormat;
		private readonly string targetNullText;

		public StandardValue(string description, Expression<Func<ObjectT, PropertyT>> propertyPath, string stringFormat = null, string targetNullText = null) : base(description, propertyPath)
		{
			this.stringFormat = stringFormat;
			this.targetNullText = targetNullText;
		}

		#region IBindingFormat Members

		public string StringFormat => this.stringFormat;

		public string TargetNullText => this.targetNullText;

		#endregion
	}
}
