/*
 * Shows a sequence of JSON tokens as a tree. A token's text is copied to the clipboard when it is
 * double-clicked. The expand-all and collapse-all buttons walk the tree from JsonTree down through
 * each level's item container generator. Levels whose containers exist are handled at once, while
 * the others are handled later when their generator reports a status change.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Views
{
    /// <summary>
    /// Interaction logic for JsonTokensView.xaml
    /// </summary>
    public sealed partial class JsonTokensView : UserControl
    {
        public JsonTokensView()
        {
            InitializeComponent();           
        }

        // Using a DependencyProperty as the backing store for JsonTokens.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty JsonTokensProperty = DependencyProperty.Register(StringResolver.GetString(-997533184), typeof(IEnumerable<JToken>), typeof(JsonTokensView));

        public IEnumerable<JToken> JsonTokens
        {
            get { return (IEnumerable<JToken>)GetValue(JsonTokensProperty); }
            set { SetValue(JsonTokensProperty, value); }
        }
        private void OnTokenTextMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Acts only when ClickCount is exactly 2, so single and triple clicks do nothing.
            if (e.ClickCount != 2)
            {
                return;
            }

            // A sender that is not a TextBlock is ignored.
            TextBlock textBlock = sender as TextBlock;

            if (textBlock != null)
            {
                Clipboard.SetText(textBlock.Text);
            }
        }

        private void ExpandAllClick(object sender, RoutedEventArgs e)
        {
            SetExpanded(true);
        }

        private void CollapseAllClick(object sender, RoutedEventArgs e)
        {
            SetExpanded(false);
        }

        private void SetExpanded(bool expand)
        {
            // An empty tree has no containers to walk.
            if (JsonTree.Items.IsEmpty)
            {
                return;
            }

            this.ExpandItems(JsonTree, JsonTree.Items, expand);
        }

        /// <summary>
        /// Recursive step: if this level's containers already exist, they are set now. Otherwise
        /// the work waits until the generator finishes.
        /// </summary>
        private void ExpandItems(ItemsControl parent, ItemCollection collection, bool expand)
        {
            ItemContainerGenerator generator = parent.ItemContainerGenerator;

            if (generator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                this.ExpandContainers(collection, expand, generator);
                return;
            }

            // The handler can fire for any status change, which is why ExpandContainers checks the
            // status again itself.
            generator.StatusChanged += delegate
            {
                this.ExpandContainers(collection, expand, generator);
            };
        }

        private void ExpandContainers(ItemCollection collection, bool expand, ItemContainerGenerator generator)
        {
            if (generator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                return;
            }

            foreach (object item in collection)
            {
                // Items with no generated container give null and are skipped.
                ItemsControl childControl = generator.ContainerFromItem(item) as ItemsControl;

                if (childControl == null)
                {
                    continue;
                }

                // Descendants are handled before this node's own IsExpanded is set.
                this.ExpandItems(childControl, childControl.Items, expand);

                TreeViewItem treeNode = childControl as TreeViewItem;

                if (treeNode != null)
                {
                    treeNode.IsExpanded = expand;
                }
            }
        }
    }
}
