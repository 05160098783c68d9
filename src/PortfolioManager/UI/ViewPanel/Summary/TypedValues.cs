using System;
using System.Linq.Expressions;
using PortfolioManager.BusinessModel;

namespace PortfolioManager.UI.ViewPanel.Summary
{
	/// <summary>
	/// Bound money amount; the summary and the report show it with a money editor.
	/// </summary>
	public sealed class MoneyValue<ObjectT> : FilterDescriptor<ObjectT, Money>
	{
		public MoneyValue(string description, Expression<Func<ObjectT, Money>> propertyPath) : base(description, propertyPath)
		{
		}
	}

	/// <summary>
	/// Bound percentage; the summary and the report show it with a percent editor.
	/// </summary>
	public sealed class PercentValue<ObjectT, PropertyT> : FilterDescriptor<ObjectT, PropertyT>
	{
		public PercentValue(string description, Expression<Func<ObjectT, PropertyT>> propertyPath) : base(description, propertyPath)
		{
		}
	}

	/// <summary>
	/// Bound enum value, shown by its display text.
	/// </summary>
	public sealed class EnumValue<ObjectT> : FilterDescriptor<ObjectT, Enum>
	{
		public EnumValue(string description, Expression<Func<ObjectT, Enum>> propertyPath) : base(description, propertyPath)
		{
		}
	}

	/// <summary>
	/// Bound currency, shown with the currency editor.
	/// </summary>
	public sealed class CurrencyValue<ObjectT> : FilterDescriptor<ObjectT, Currency>
	{
		public CurrencyValue(string description, Expression<Func<ObjectT, Currency>> propertyPath) : base(description, propertyPath)
		{
		}
	}
}
