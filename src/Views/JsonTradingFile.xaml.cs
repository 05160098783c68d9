using System.CodeDom.Compiler;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Markup;
using PortfolioManager.BusinessModel;

namespace Views
{
	public sealed class TickerBaseLabel : NotifyingUserControl, IComponentConnector
	{
		private bool contentLoaded;

		public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register(StringResolver.GetString(-997536616), typeof(TextAlignment), typeof(TickerBaseLabel), new PropertyMetadata(TextAlignment.Left));

		public static readonly DependencyProperty TickerBaseProperty = DependencyProperty.Register(StringResolver.GetString(-997535277), typeof(TickerBase), typeof(TickerBaseLabel));

		public TextAlignment TextAlignment
		{
			get
			{
				return (TextAlignment)GetValue(TextAlignmentProperty);
			}
			set
			{
				SetValue(TextAlignmentProperty, value);
			}
		}

		public TickerBase TickerBase
		{
			get
			{
				return (TickerBase)GetValue(TickerBaseProperty);
			}
			set
			{
				SetValue(TickerBaseProperty, value);
			}
		}

		public TickerBaseLabel()
		{
			InitializeComponent();
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		public void InitializeComponent()
		{
			if (!contentLoaded)
			{
				contentLoaded = true;
				Uri resourceLocator = new Uri(StringResolver.GetString(-997535294), UriKind.Relative);
				Application.LoadComponent(this, resourceLocator);
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			contentLoaded = true;
		}
	}
}
