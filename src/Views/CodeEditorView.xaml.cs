/*
 * Hosts a C# code editor that adds syntax coloring, indentation, folding and coloring of the words
 * held by a SearchResultHighlighter. The constructor only creates and wires these objects. The
 * Loaded handler later attaches them to the editor's text area. From then on, a two-second timer
 * recomputes the foldings from the document until the control is unloaded. When the highlighter's
 * word collection changes, a weakly held handler redraws the text view, so new coloring shows
 * without the collection keeping the control alive.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Specialized;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting;
using System.Windows.Threading;
using ICSharpCode.AvalonEdit.Indentation.CSharp;
using ICSharpCode.AvalonEdit.Rendering;

namespace Views
{
    /// <summary>
    /// Interaction logic for CodeEditorView.xaml
    /// </summary>
    public sealed partial class CodeEditorView : NotifyingUserControl
    {
        /// <summary>
        /// Weak wrapper around the redraw callback, so the highlight-word collection does not keep
        /// this view referenced.
        /// </summary>
        private readonly WeakEventHandler<NotifyCollectionChangedEventArgs> _collectionChangedEventHandler;
        private FoldingManager _foldingManager;
        private readonly DispatcherTimer _timer;
        private readonly FoldingUpdater _foldingUpdater;
        private readonly SearchResultHighlighter _parametersDocumentColorizingTransformer;

        public SearchResultHighlighter ParametersDocumentColorizingTransformer
        {
            get { return _parametersDocumentColorizingTransformer; }
        }
       
        #region constructors

        public CodeEditorView()
        {
            // The lambda reads editor only when it is invoked, which is after InitializeComponent
            // has assigned it and after Loaded has registered the listener.
            _collectionChangedEventHandler = new WeakEventHandler<NotifyCollectionChangedEventArgs>(new EventHandler<NotifyCollectionChangedEventArgs>((a,b) =>editor.TextArea.TextView.Redraw()));


            
            _parametersDocumentColorizingTransformer = new SearchResultHighlighter();
            _foldingUpdater = new FoldingUpdater();
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromSeconds(2);
            _timer.Tick += OnTimerTick;
            // Stopping on Unloaded halts the periodic folding work, and a later Loaded starts the
            // timer again.
            Unloaded += (s, a) => _timer.Stop();
            InitializeComponent();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // The timer is started only in the Loaded handler, after the folding manager is
            // installed, so no tick receives a null manager.
            _foldingUpdater.GetFoldingsFromDocument(_foldingManager, editor.Document);
        }
        #endregion constructors

        #region properties

        public string Code { get { return editor.Text; } set { editor.Text = value; } }
        public string SelectedText { get { return editor.SelectedText; } }

        #endregion properties

        #region eventhandler

        /// <summary>
        /// Setup waits for Loaded, as the template's editor and its text area must exist; a second
        /// Loaded only restarts the folding timer.
        /// </summary>
        private void CodeEditorViewLoaded(object sender, RoutedEventArgs e)
        {
            editor.SyntaxHighlighting = HighlightingManager.Instance.GetDefinition("C#");
            editor.TextArea.IndentationStrategy = new CSharpIndentationStrategy(editor.Options);
            // Computed once, before the manager is assigned below, so the three guarded steps all
            // run or all skip together; checking _foldingManager again after the install would
            // skip the listener registration.
            bool firstLoad = _foldingManager == null;
            if (firstLoad)
                editor.TextArea.TextView.LineTransformers.Add(ParametersDocumentColorizingTransformer);
            editor.TextArea.TextView.Redraw();
            if (firstLoad)
                _foldingManager = FoldingManager.Install(editor.TextArea);
            _timer.Start();
            if (firstLoad)
                TypedWeakEventManager<SubscriptionForwarder, INotifyCollectionChanged>.RegisterListener(ParametersDocumentColorizingTransformer.GetHighlightWords(), _collectionChangedEventHandler);
        }

        public void InsertText(string newText)
        {
            // Rebuilds the whole text with newText spliced in at the caret offset; for the text
            // "ab" with the caret at 1, inserting "X" gives "aXb".
            editor.Text = editor.Text.Insert(editor.CaretOffset, newText);
        }

        #endregion eventhandler
    }
}
