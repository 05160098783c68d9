// Stand-in for DevExpress.Xpf.Printing, DevExpress.XtraPrinting and DevExpress.XtraPrinting.Drawing
// (DevExpress printing links, the document preview control, the printing system's watermark).
// Written from the program's callers and .xaml files only. No document is laid out or printed.
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.XtraPrinting;

namespace DevExpress.Xpf.Printing
{
    /// <summary>A control a <see cref="PrintableControlLink"/> can print.</summary>
    public interface IPrintableControl
    {
    }

    /// <summary>Makes a document to preview or print.</summary>
    public abstract class LinkBase : IDisposable
    {
        readonly PrintingSystemBase printingSystem = new PrintingSystemBase();

        public PrintingSystemBase PrintingSystem { get { return printingSystem; } }

        public virtual void CreateDocument(bool buildPagesInBackground)
        {
        }

        /// <summary>No preview is shown by this stand-in.</summary>
        public void ShowPrintPreviewDialog(Window owner)
        {
        }

        public void Dispose()
        {
        }
    }

    public class CreateAreaEventArgs : EventArgs
    {
        public CreateAreaEventArgs(int detailIndex)
        {
            DetailIndex = detailIndex;
        }

        public int DetailIndex { get; private set; }
        public object Data { get; set; }
    }

    /// <summary>A document of a header, a footer and <see cref="DetailCount"/> details, each made from a template.</summary>
    public class SimpleLink : LinkBase
    {
        public DataTemplate DetailTemplate { get; set; }
        public int DetailCount { get; set; }
        public DataTemplate PageHeaderTemplate { get; set; }
        public object PageHeaderData { get; set; }
        public DataTemplate PageFooterTemplate { get; set; }
        public object PageFooterData { get; set; }

        /// <summary>Raised for each detail while the document is made, to take its data.</summary>
        public event EventHandler<CreateAreaEventArgs> CreateDetail;

        public override void CreateDocument(bool buildPagesInBackground)
        {
            for (int i = 0; i < DetailCount; i++)
            {
                EventHandler<CreateAreaEventArgs> handler = CreateDetail;
                if (handler != null)
                    handler(this, new CreateAreaEventArgs(i));
            }
        }
    }

    /// <summary>Prints a control.</summary>
    public class PrintableControlLink : LinkBase
    {
        public PrintableControlLink(IPrintableControl control)
        {
        }
    }

    /// <summary>Shows the document of a link.</summary>
    public class DocumentPreviewControl : Control
    {
        public static readonly DependencyProperty DocumentSourceProperty =
            DependencyProperty.Register("DocumentSource", typeof(object), typeof(DocumentPreviewControl));

        public object DocumentSource
        {
            get { return GetValue(DocumentSourceProperty); }
            set { SetValue(DocumentSourceProperty, value); }
        }
    }
}

namespace DevExpress.XtraPrinting
{
    public enum DirectionMode
    {
        ForwardDiagonal
    }

    /// <summary>What a link's document is printed with.</summary>
    public class PrintingSystemBase
    {
        readonly DevExpress.XtraPrinting.Drawing.Watermark watermark = new DevExpress.XtraPrinting.Drawing.Watermark();

        public DevExpress.XtraPrinting.Drawing.Watermark Watermark { get { return watermark; } }
    }
}

namespace DevExpress.XtraPrinting.Drawing
{
    /// <summary>Text printed across each page.</summary>
    public class Watermark
    {
        public string Text { get; set; }
        public DirectionMode TextDirection { get; set; }
        public System.Drawing.Font Font { get; set; }
        public System.Drawing.Color ForeColor { get; set; }
        public int TextTransparency { get; set; }
        public bool ShowBehind { get; set; }
    }
}
