using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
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
using PortfolioManager.DatabaseModel;

namespace Views
{
	[ViewName("WatchLists")]
	public sealed class WatchListsView : SessionWindowBase, IComponentConnector
	{
		private WatchListObject selectedWatchListObject;

		internal Button newButton;

		internal Button deleteButton;

		internal Button editButton;

		private bool contentLoaded;

		public WatchListsView(ViewContext2 context)
			: base(context, true)
		{
			InitializeComponent();
		}

		private void newButton_Click(object sender, RoutedEventArgs e)
		{
			IModelHolder<WatchListObject> selector = Session.GetWatchListCache().GetWatchListObjectSet();
			DialogHelper.ShowOwnedDialog(() => new NewWatchList(PortfolioManagerState, selector), this);
			Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
		}

		private void deleteButton_Click(object sender, RoutedEventArgs e)
		{
			if (!ValidationHelpers.ValidateWatchList(this, SelectedWatchListObject))
			{
				return;
			}
			if (ValidationHelpers.ConfirmYesNo(this))
			{
				WatchListCache.CreateChangeLogWriter(Session.UserObject, Session.GetWatchListCache().GetWatchLists());
				Session.GetWatchListCache().GetWatchLists().DeleteItem(SelectedWatchListObject);
				Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
			}
		}

		private Window CreateEditWindow()
		{
			return new EditWatchListWindow(PortfolioManagerState, Session.GetWatchListCache().GetNestedWatchListCollection(SelectedWatchListObject));
		}

		private string GetSelectedWatchListObjectPropertyName()
		{
			return GetPropertyName(() => SelectedWatchListObject);
		}

		public WatchListObject SelectedWatchListObject
		{
			get
			{
				return selectedWatchListObject;
			}
			set
			{
				SetProperty(ref selectedWatchListObject, value, GetSelectedWatchListObjectPropertyName, new { SelectedWatchListObject });
			}
		}

		public SortableBindingList<WatchListObject> WatchListObjects => Session.GetWatchListCache().GetWatchLists().DatabaseModelObjectCollection;

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (contentLoaded)
			{
				return;
			}
			contentLoaded = true;
			Application.LoadComponent(this, new Uri(StringResolver.GetString(-997612543), UriKind.Relative));
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
				case 1:
					newButton = (Button)target;
					newButton.Click += newButton_Click;
					break;
				case 2:
					deleteButton = (Button)target;
					deleteButton.Click += deleteButton_Click;
					break;
				case 3:
					editButton = (Button)target;
					editButton.Click += delegate
					{
						if (ValidationHelpers.ValidateWatchList(this, SelectedWatchListObject))
						{
							DialogHelper.ShowOwnedDialog(CreateEditWindow, this);
							Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
						}
					};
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
