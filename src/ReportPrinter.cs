/*
 * Prints a list of items through a DevExpress SimpleLink, with one detail area per item. The page
 * header shows a title, creation time and footer text, and the page footer shows a page label.
 * ShowPreview sets the templates, the detail count and the detail handler, and attaches the link
 * to a viewer. BuildDocument then generates the pages, and SetTitle applies a watermark.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Xpf.Printing;

public sealed class ReportPrinter<TContent>
{
    private readonly AuditInfo _detailFooter;
    private readonly ProgramInfo _pageFooter;
    private readonly IReadOnlyList<TContent> _data;
    private readonly SimpleLink _link;

    public ReportPrinter(string printHeaderTitle, string footerText, IReadOnlyList<TContent> data)
    {
        this._data = data;
        // The time is read once, when the printer is constructed, not when pages are generated.
        this._detailFooter = new AuditInfo(printHeaderTitle, DateTime.Now, footerText);
        this._pageFooter = new ProgramInfo("Page: ");
        this._link = new SimpleLink();
    }

    public void ShowPreview(DevExpress.Xpf.Printing.DocumentPreviewControl viewerControl, ResourceDictionary resource, 
        string detailName, string pageHeader, string pageFooter)
    {
        // The three names are resource keys; each entry is cast to DataTemplate.
        this._link.DetailTemplate = (System.Windows.DataTemplate)resource[detailName];
        this._link.DetailCount = this._data.Count;

        this._link.PageHeaderTemplate = (System.Windows.DataTemplate)resource[pageHeader];
        this._link.PageHeaderData = this._detailFooter;

        this._link.PageFooterTemplate = (System.Windows.DataTemplate)resource[pageFooter];
        this._link.PageFooterData = this._pageFooter;

        this._link.CreateDetail += this.LinkOnCreateDetail;
        viewerControl.DocumentSource = this._link;
    }

    public void BuildDocument()
    {
        this._link.CreateDocument(true);
    }

    public void SetTitle(string title)
    {
        WatermarkHelper.ApplyWatermark(this._link, title);
    }

    #region METHODS

    private void LinkOnCreateDetail(object sender, CreateAreaEventArgs eventArgs)
    {
        // Gives the area being built its item; DetailIndex stays below DetailCount, which
        // ShowPreview sets to the list's count.
        eventArgs.Data = this._data[eventArgs.DetailIndex];
    }
    #endregion
}
