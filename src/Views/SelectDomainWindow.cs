using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Baml2006;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Core;
using PortfolioManager.Formula.Parameter;

namespace Views
{
	[ViewName("SelectDomain")]
	public sealed class SelectDomainWindow : ErrorHandlingWindowBase, IComponentConnector
	{
		private bool wasOkClicked;

		private readonly IReadOnlyList<DomainEntryBase> domainEntries;

		private DomainEntryBase selectedDomainEntry;

		internal Button cancelButton;

		internal Button okButton;

		private bool contentLoaded;

		public bool WasOkClicked
		{
			get
			{
				return wasOkClicked;
			}
			private set
			{
				wasOkClicked = value;
			}
		}

		public IReadOnlyList<DomainEntryBase> DomainEntries => domainEntries;

		public DomainEntryBase SelectedDomainEntry
		{
			get
			{
				return selectedDomainEntry;
			}
			set
			{
				SetProperty(ref selectedDomainEntry, value, GetSelectedDomainEntryPropertyName, new { SelectedDomainEntry });
			}
		}

		public SelectDomainWindow()
		{
			WasOkClicked = false;
			domainEntries = DomainCatalog.GetInstance().GetDomainVariables().Keys.ToList();
			InitializeComponent();
		}

		private void okButton_Click(object sender, RoutedEventArgs e)
		{
			if (SelectedDomainEntry != null)
			{
				WasOkClicked = true;
				Close();
				return;
			}
			DXMessageBox.Show(this, StringResolver.GetString(-997560688), StringResolver.GetString(-997560450), MessageBoxButton.OK, MessageBoxImage.Hand);
		}

		private string GetSelectedDomainEntryPropertyName()
		{
			return GetPropertyName(() => SelectedDomainEntry);
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (contentLoaded)
			{
				return;
			}
			contentLoaded = true;
			Application.LoadComponent(this, new Uri(StringResolver.GetString(-997560478), UriKind.Relative));
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
				case 1:
					cancelButton = (Button)target;
					cancelButton.Click += delegate
					{
						Close();
					};
					break;
				case 2:
					okButton = (Button)target;
					okButton.Click += okButton_Click;
					break;
				default:
					contentLoaded = true;
					break;
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		internal Delegate ResolveEventHandler(Type delegateType, string handler)
		{
			return Delegate.CreateDelegate(delegateType, this, handler);
		}
	}
}
