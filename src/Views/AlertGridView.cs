/*
 * Wraps a grid in a user control that exposes its alert rows and current alert selection as
 * bindable dependency properties. Callers can bracket bulk data changes with BeginGridUpdate and
 * EndGridUpdate, size every column to its content, and open a print preview of the grid.
 */
namespace Views
{
    using System.Windows;
    using PortfolioManager.DatabaseModel;

    public sealed partial class AlertGridView : NotifyingUserControl
    {
        public AlertGridView()
        {
            InitializeComponent();
        }
    
        public static readonly DependencyProperty AlertResultObjectsProperty =
            DependencyProperty.Register("AlertResultObjects", typeof(System.Collections.IEnumerable), typeof(AlertGridView));

        public static readonly DependencyProperty SelectedAlertResultObjectProperty =
            DependencyProperty.Register("SelectedAlertResultObject", typeof(AlertResultObject), typeof(AlertGridView));

        public System.Collections.IEnumerable AlertResultObjects
        {
            get { return (System.Collections.IEnumerable)GetValue(AlertResultObjectsProperty); }
            set { SetValue(AlertResultObjectsProperty, value); }
        }

        public AlertResultObject SelectedAlertResultObject
        {
            get { return (AlertResultObject)GetValue(SelectedAlertResultObjectProperty); }
            set { SetValue(SelectedAlertResultObjectProperty, value); }
        }

        /// <summary>
        /// Pair each call with EndGridUpdate so the grid resumes refreshing once a batch of changes
        /// is finished.
        /// </summary>
        public void BeginGridUpdate()
        {
            this.Grid.BeginDataUpdate();
        }

        public void EndGridUpdate()
        {
            this.Grid.EndDataUpdate();
        }

        public void BestFitAllColumns()
        {
            this.ColumnView.BestFitColumns();
        }

        /// <summary>
        /// Print/Preview Handling
        /// </summary>
        public void PrintGrid(Window owner)
        {
            // The cast assumes the grid's view is a TableView; any other view type throws
            // InvalidCastException here, before a preview opens.
            var link = new DevExpress.Xpf.Printing.PrintableControlLink((DevExpress.Xpf.Grid.TableView)this.Grid.View);
            link.ShowPrintPreviewDialog(owner);
            link.Dispose();
        }
    }
}
