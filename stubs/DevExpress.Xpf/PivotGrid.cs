// Stand-in for DevExpress.Xpf.PivotGrid (DevExpress WPF pivot grid: PivotGridControl, its fields,
// field areas and group intervals). Written from the program's callers only.
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;

namespace DevExpress.Xpf.PivotGrid
{
    public enum FieldArea
    {
        RowArea,
        ColumnArea,
        DataArea
    }

    public enum FieldGroupInterval
    {
        Default,
        DateYear,
        DateQuarter
    }

    public class PivotGridField : FrameworkContentElement
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public FieldArea Area { get; set; }
        public FieldGroupInterval GroupInterval { get; set; }
    }

    /// <summary>The outcome of an operation the pivot grid ran asynchronously.</summary>
    public class AsyncOperationResult
    {
        public AsyncOperationResult(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }

    public delegate void AsyncCompletedHandler(AsyncOperationResult result);

    public class PivotGridControl : Control
    {
        readonly ObservableCollection<PivotGridField> fields = new ObservableCollection<PivotGridField>();

        public bool ShowBorder { get; set; }
        public bool AllowMRUFilterList { get; set; }
        public BestFitMode BestFitMode { get; set; }
        public ObservableCollection<PivotGridField> Fields { get { return fields; } }
        public object DataSource { get; set; }

        public void BeginUpdate()
        {
        }

        public void EndUpdate()
        {
        }

        public void BestFit()
        {
        }

        /// <summary>Layouts are not kept by this stand-in: nothing is written.</summary>
        public void SaveLayoutToStream(Stream stream)
        {
        }

        /// <summary>Layouts are not kept by this stand-in: the stream is not read, and the handler is told of success.</summary>
        public void RestoreLayoutFromStreamAsync(Stream stream, AsyncCompletedHandler completed)
        {
            if (completed != null)
                completed(new AsyncOperationResult(null));
        }

        /// <summary>No preview is shown by this stand-in.</summary>
        public void ShowPrintPreviewDialog(Window owner)
        {
        }
    }
}
