using PortfolioManager.BusinessModel;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Markup;

namespace Views
{
	public sealed class CurrencyControl : NotifyingUserControl, IComponentConnector
	{
		private bool contentLoaded;

		public CurrencyControl()
		{
			this.InitializeComponent();
		}

		public static readonly DependencyProperty TextAlignmentProperty=DependencyProperty.Register(StringResolver.GetString(-997536616), typeof(TextAlignment), typeof(CurrencyControl), new PropertyMetadata(TextAlignment.Left));

		public static readonly DependencyProperty CurrencyProperty=DependencyProperty.Register(StringResolver.GetString(-997495207), typeof(PortfolioManager.BusinessModel.Currency), typeof(CurrencyControl));

		public TextAlignment TextAlignment
		{
			get
			{
				return (TextAlignment)this.GetValue(TextAlignmentProperty);
			}
			set
			{
				this.SetValue(TextAlignmentProperty,value);
			}
		}

		public PortfolioManager.BusinessModel.Currency Currency
		{
			get
			{
				return (PortfolioManager.BusinessModel.Currency)this.GetValue(CurrencyProperty);
			}
			set
			{
				this.SetValue(CurrencyProperty,value);
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if(this.contentLoaded)
			{
				return;
			}
			this.contentLoaded=true;
			Uri resourceLocator=new Uri(StringResolver.GetString(-997536357), UriKind.Relative);
			Application.LoadComponent(this, resourceLocator);
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerNonUserCode]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			this.contentLoaded=true;
		}
	}
}
