using System;
using DevExpress.Xpf.Docking;

namespace Views
{
    /// <summary>
    /// Opens the main window's panels as documents: each panel gets a closable document panel in
    /// the window's document group, captioned with its title and showing the panel's bar view (its
    /// grid or chart, bars and messages), and loads its data once shown.
    /// </summary>
    public sealed class DocumentManager
    {
        private readonly DocumentGroup m_documentGroup;

        public DocumentManager(DockLayoutManager dockLayoutManager, DocumentGroup documentGroup)
        {
            m_documentGroup = documentGroup;
        }

        /// <summary>
        /// The panel is created by the factory only now, so nothing is built for a document that is
        /// never opened.
        /// </summary>
        public void OpenDocument(Func<IDataRequest> createPanel, string title)
        {
            IDataRequest panel = createPanel();

            var document = new LayoutPanel
            {
                Caption = title,
                ShowCloseButton = true,
                Content = panel.ViewPanelState(),
                // The bar items, menus and bus messages reach the panel through weak listeners, so
                // the document holds the panel for as long as it is open.
                Tag = panel
            };
            m_documentGroup.Items.Add(document);

            panel.LoadView();
        }
    }
}
