using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using PortfolioManager.DatabaseModel.ImportTransaction;

namespace Views {
    /// <summary>
    /// Template selector control; CsvDataTemplateSelectionView binds its selection to its list.
    /// </summary>
    public class CsvDataTemplateSelector : NotifyingUserControl {
        #region DependencyProperties
        public IEnumerable<CsvDataTemplateObject> CsvDataTemplateObjects {
            get { return (IEnumerable<CsvDataTemplateObject>)GetValue(CsvDataTemplateObjectsProperty); }
            set { SetValue(CsvDataTemplateObjectsProperty, value); }
        }
        public static readonly DependencyProperty CsvDataTemplateObjectsProperty =
            DependencyProperty.Register("CsvDataTemplateObjects", typeof(IEnumerable<CsvDataTemplateObject>), typeof(CsvDataTemplateSelector));
        public CsvDataTemplateObject SelectedCsvDataTemplateObject {
            get { return (CsvDataTemplateObject)GetValue(SelectedCsvDataTemplateObjectProperty); }
            set { SetValue(SelectedCsvDataTemplateObjectProperty, value); }
        }
        /// <summary>
        /// Registered to bind two way by default, so a binding on this property writes the user's
        /// selected template back to its source without setting Mode explicitly.
        /// </summary>
        public static readonly DependencyProperty SelectedCsvDataTemplateObjectProperty =
            DependencyProperty.Register("SelectedCsvDataTemplateObject", typeof(CsvDataTemplateObject), typeof(CsvDataTemplateSelector), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        #endregion DependencyProperties
        
        #region Constructor
        public CsvDataTemplateSelector() {
        }
        #endregion Constructor
    }
    #region MultiConverters
    /// <summary>
    /// Shows the element only when every bool among the bound values is true; values that are not
    /// bool are ignored rather than treated as false.
    /// </summary>
    public sealed class AllTrueToVisibilityMultiConverter : IMultiValueConverter {
        public object Convert(object[] o, Type type, object parameter, System.Globalization.CultureInfo culture) {
            // Starts true, so an empty value array, or one with no bools at all, gives Visible.
            var trueBool = true;
            foreach (var tr in o) {
                if (tr is bool) {
                    trueBool &= (bool)tr;
                }
            }
            // Collapsed rather than Hidden, so a false flag also frees the element's layout space.
            return trueBool ? Visibility.Visible : Visibility.Collapsed;
        }
        /// <summary>
        /// One-way only; binding this converter two way throws.
        /// </summary>
        public object[] ConvertBack(object o, Type[] types, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotSupportedException();
        }
    }
    #endregion MultiConverters
}
