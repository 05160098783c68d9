/*
 * A window listing trust distribution income records and letting the user add, edit, delete or
 * view them. The list exposed for binding comes from the session's trust distribution list
 * factory, and the chosen row is tracked through a change-notifying property. Add and edit open
 * owned dialogs and commit the unit of work after the dialog call; delete writes a change log,
 * removes the item and commits. Edit, delete and details first pass the selection through a
 * validation helper. A value converter turns each bound value into its runtime type name.
 */
using PortfolioManager.DatabaseModel;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Views
{
    [ViewName("TrustDistributions")]
    public sealed partial class TrustDistributionsManagement : SessionWindowBase
    {
        public TrustDistributionsManagement(ViewContext2 portfolioManagerState) : base(portfolioManagerState, true)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each read asks the factory again; nothing is cached in this window.
        /// </summary>
        public SortableBindingList<TrustDistributionObject> TrustDistributionObjects => Session.GetTrustDistributionListFactory().GetIncomes().DatabaseModelObjectCollection;

        public TrustDistributionObject SelectedTrustDistributionObject
        {
            get => _SelectedTrustDistributionObject;
            // The holder is built from the getter before the new value is assigned, so
            // it wraps the previous selection.
            set => this.SetProperty(ref _SelectedTrustDistributionObject, value, () => this.GetPropertyName(() => SelectedTrustDistributionObject), new ValueHolder<TrustDistributionObject>(SelectedTrustDistributionObject));
        }
        private TrustDistributionObject _SelectedTrustDistributionObject;

        private void Add_Executed(object sender, RoutedEventArgs e)
        {
            var model = Session.GetTrustDistributionListFactory().GetIncomeObjectSet();
            DialogHelper.ShowOwnedDialog(() => new TrustDistributionWindow(PortfolioManagerState, model), this);
            // The commit runs after the dialog call whatever way the dialog was closed.
            Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
        }

        private void Delete_Executed(object sender, RoutedEventArgs e)
        {
            // The selection is null until a row is chosen, so the helper decides whether anything
            // happens at all.
            if (ValidationHelpers.ValidateTrustDistribution(this, SelectedTrustDistributionObject))
            {
                // The change-log writer is created against the same income collection before the
                // item is removed from it.
                TrustDistributionListFactory.CreateChangeLogWriter(Session.UserObject, Session.GetTrustDistributionListFactory().GetIncomes());
                Session.GetTrustDistributionListFactory().GetIncomes().DeleteItem(SelectedTrustDistributionObject);
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
            }
        }

        private void Edit_Executed(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateTrustDistribution(this, SelectedTrustDistributionObject))
            {
                // The editor receives a nested collection built for the selected record rather
                // than the record itself.
                DialogHelper.ShowOwnedDialog(() => new DistributionEditorWindow(PortfolioManagerState, Session.GetTrustDistributionListFactory().GetNestedIncomeCollection(SelectedTrustDistributionObject)), this);
                Session.GetSessionProvider().GetUnitOfWork().CommitChanges();
            }
        }

        private void Details_Executed(object sender, RoutedEventArgs e)
        {
            if (ValidationHelpers.ValidateTrustDistribution(this, SelectedTrustDistributionObject))
            {
                // Only the record's typed ID is passed, and nothing is committed afterwards.
                DialogHelper.ShowOwnedDialog(() => new TrustDistributionDialog(PortfolioManagerState, SelectedTrustDistributionObject.TypeSafeTrustDistributionObjectID), this);
            }
        }

        private void Close_Executed(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }

    /// <summary>
    /// Convert gives an empty string for null and otherwise the short type name, so a value of
    /// class Foo shows as "Foo"; ConvertBack throws, so the binding can only be one-way.
    /// </summary>
    public sealed class TrustDistributionTypeValueConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value == null ? string.Empty : value.GetType().Name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception("ConvertBack not implented");
        }
    }
}
