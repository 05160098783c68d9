/*
 * Prints one data object through a DevExpress SimpleLink whose page header, page footer and detail
 * templates are parsed at run time from generated XAML text. The detail template comes from
 * walking a form description: each label and value is mapped by its runtime type to a
 * ReportSection, section descriptions are joined into XAML fragments, and nested groups and
 * collections recurse into fragments of their own. The constructor does all of this up front, and
 * when the link raises CreateDetail the stored data object becomes the detail's data. ShowPreview
 * opens a print window over the link, and Dispose releases the link, after which ShowPreview
 * throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Printing;
using PortfolioManager.UI.PrintableControl;
using PortfolioManager.UI.ViewPanel.Summary;
using PortfolioManager.Util.Binding;

public sealed class ReportPreview : System.IDisposable
{
    /// <summary>
    /// Set once by Dispose(bool), so the link is released at most once and ShowPreview refuses to
    /// run afterwards.
    /// </summary>
    private bool disposed;
    private readonly Window owner;
    /// <summary>
    /// Held only so that OnCreateDetail can hand it to the detail area.
    /// </summary>
    private readonly object data;
    private readonly DevExpress.Xpf.Printing.SimpleLink link;
    /// <summary>
    /// The inverse of the constructor's watermarked flag, passed to each PrintWindow.
    /// </summary>
    private readonly bool withoutWatermark;

    /// <summary>
    /// Releases the link through Dispose(true); a second call does nothing because the disposed
    /// flag is already set.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Each call builds a fresh PrintWindow over the same link, so the preview can be shown again
    /// until Dispose is called; after that it throws ObjectDisposedException.
    /// </summary>
    public void ShowPreview()
    {
        this.ThrowIfDisposed();
        DialogHelper.ShowOwnedDialog(() => {
            return new Views.PrintWindow(this.withoutWatermark, this.link);
        }, this.owner);
    }

    /// <summary>
    /// All templates are built here, so malformed XAML or an unsupported label or value type makes
    /// construction fail rather than ShowPreview. form must not be null, because its name and items
    /// are read.
    /// </summary>
    public ReportPreview(Window owner, bool watermarked, string title, object data, BindingDescriptor form)
    {
        this.owner = owner;
        this.data = data;
        this.link = this.CreateLink(watermarked, title, form);
        this.withoutWatermark = watermarked == false;
    }

    /// <summary>
    /// Only the disposing path touches the link; either way the object is marked disposed, so later
    /// calls skip the body.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            // The cast to LinkBase reaches the link's Dispose.
            if (disposing)
                ((DevExpress.Xpf.Printing.LinkBase)this.link).Dispose();
            this.disposed = true;
        }
    }

    /// <summary>
    /// With DetailCount set to 1 the body has a single detail, and it receives the stored data
    /// object.
    /// </summary>
    private void OnCreateDetail(object sender, CreateAreaEventArgs e)
    {
        e.Data = this.data;
    }

    private void ThrowIfDisposed()
    {
        if (this.disposed)
        {
            throw new ObjectDisposedException(this.GetType().FullName);
        }
    }

    /// <summary>
    /// The header data pairs the form name with the title and a timestamp, the footer data wraps a
    /// resolved string, and the detail template is generated from form. The watermark is added only
    /// when watermarked is true.
    /// </summary>
    private DevExpress.Xpf.Printing.SimpleLink CreateLink(bool watermarked, string title, BindingDescriptor form)
    {
        DevExpress.Xpf.Printing.SimpleLink result = new SimpleLink();
        result.PageHeaderTemplate = ReportPreview.CreatePageHeaderTemplate();
        // DateTime.Now is read once here, so the header data holds the time the preview was built,
        // not the time it is printed.
        result.PageHeaderData = new AuditInfo(form.Name, System.DateTime.Now, title);
        result.PageFooterTemplate = ReportPreview.CreatePageFooterTemplate();
        result.PageFooterData = new ProgramInfo(StringResolver.GetString(-997514663));
        result.DetailTemplate = ReportPreview.CreateDetailTemplate(form);
        result.DetailCount = 1;
        result.CreateDetail += new System.EventHandler<DevExpress.Xpf.Printing.CreateAreaEventArgs>(this.OnCreateDetail);
        if (watermarked)
            WatermarkHelper.ApplyWatermark(result, StringResolver.GetString(-997587278));
        return result;
    }

    /// <summary>
    /// Names the section after T and fills a resolved tag format with T's name. It then adds a
    /// parameter that maps that tag to T's namespace and assembly, so T can be located even though
    /// the detail template's parser context registers no namespace for it.
    /// </summary>
    private static ReportSection CreateSection<T>() where T : System.Windows.FrameworkElement
    {
        System.Type type = typeof(T);
        string tag = string.Format(StringResolver.GetString(-997587299), type.Name);
        ReportSection section = new ReportSection(tag, type.Name);
        section.GetParameters().Add(tag, TypeNameExtensions.GetNamespaceAndAssembly(type));
        return section;
    }

    /// <summary>
    /// The tag is the same resolved string that DetailTemplateBuilder registers as an XAML
    /// namespace prefix, so TextEdit sections need no per-section parameter, unlike sections made
    /// by CreateSection&lt;T&gt;.
    /// </summary>
    private static ReportSection CreateTextEditSection()
    {
        return new ReportSection(StringResolver.GetString(-997527602), typeof(TextEdit).Name);
    }

    /// <summary>
    /// Property names are read from the dependency property fields, so the generated XAML follows
    /// any rename of those properties.
    /// </summary>
    private static string GetTextEditValueProperty()
    {
        return TextEditBase.TextProperty.Name;
    }

    private static ReportSection CreateHtmlSection()
    {
        return ReportPreview.CreateSection<HtmlTextEditControl>();
    }

    private static string GetHtmlValueProperty()
    {
        return HtmlTextEditControl.HtmlProperty.Name;
    }

    /// <summary>
    /// The binding path is source extended by propertyPath; for example, source [R] and
    /// propertyPath P give [R, P]. OneWay mode means the TextEdit in the preview never writes back
    /// to the data object. Label callers pass null for nullText.
    /// </summary>
    private static void AddBinding(ReportSection section, NonBlankStringList source, string propertyPath, string stringFormat, string nullText)
    {
        var binding = new BindingDescriptor2(new NonBlankStringList(source, new string[] { propertyPath }));
        binding.SetMode(BindingMode.OneWay);
        binding.SetPath(stringFormat);
        binding.SetLabel(nullText);
        string property = ReportPreview.GetTextEditValueProperty();
        section.GetChildren().Add(property, binding);
    }

    /// <summary>
    /// Chooses a section by the label's runtime type, testing the branches in order; the first
    /// match wins. Generic label kinds are tested against their open generic definitions, while
    /// TextLabel and HtmlLabel need an exact type match, so a subclass of either reaches the
    /// exception. Fixed text becomes a literal value, and property-backed text becomes a binding
    /// under path. Every branch sets the same note.
    /// </summary>
    private static ReportSection CreateLabelSection(NonBlankStringList path, IDescribed label)
    {
        System.Type type = label.GetType();
        if (ReflectionHelper.IsMatchingGenericType(type, typeof(ClickableTextPropertyBindingLabel<,,>)))
        {
            var clickable = (IClickableLabel)label;
            ReportSection section = ReportPreview.CreateTextEditSection();
            section.SetNote(StringResolver.GetString(-997587314));
            ReportPreview.AddBinding(section, path, clickable.PropertyPath, clickable.StringFormat, null);
            return section;
        }
        if (ReflectionHelper.IsMatchingGenericType(type, typeof(ClickableTextLabel<,>)))
        {
            var target = (IClickTarget)label;
            ReportSection section = ReportPreview.CreateTextEditSection();
            section.SetNote(StringResolver.GetString(-997587314));
            var property = ReportPreview.GetTextEditValueProperty();
            // The text is stored as a literal under the value property, not as a binding, so it is
            // fixed when the template is built.
            section.GetEscapedValues().Add(property, target.Text);
            return section;
        }
        if (type == typeof(PortfolioManager.UI.ViewPanel.Summary.TextLabel))
        {
            var text = (ITextLabel)label;
            ReportSection section = ReportPreview.CreateTextEditSection();
            section.SetNote(StringResolver.GetString(-997587314));
            var property = ReportPreview.GetTextEditValueProperty();
            section.GetEscapedValues().Add(property, text.Text);
            return section;
        }
        if (ReflectionHelper.IsMatchingGenericType(type, typeof(TextPropertyBindingLabel<,>)))
        {
            var format = (IPropertyFormat)label;
            ReportSection section = ReportPreview.CreateTextEditSection();
            section.SetNote(StringResolver.GetString(-997587314));
            ReportPreview.AddBinding(section, path, format.PropertyPath, format.StringFormat, null);
            return section;
        }
        if (type == typeof(PortfolioManager.UI.ViewPanel.Summary.HtmlLabel))
        {
            var html = (IHtmlText)label;
            ReportSection section = ReportPreview.CreateHtmlSection();
            section.SetNote(StringResolver.GetString(-997587314));
            var property = ReportPreview.GetHtmlValueProperty();
            section.GetEscapedValues().Add(property, html.Html);
            return section;
        }
        if (ReflectionHelper.IsMatchingGenericType(type, typeof(HtmlPropertyBindingLabel<,>)))
        {
            var holder = (IPropertyPathHolder)label;
            ReportSection section = ReportPreview.CreateHtmlSection();
            section.SetNote(StringResolver.GetString(-997587314));
            // Unlike AddBinding, this binding sets no string format or label; only the path and
            // OneWay mode are set.
            var binding = new BindingDescriptor2(new NonBlankStringList(path, new string[] { holder.PropertyPath }));
            binding.SetMode(BindingMode.OneWay);
            var property = ReportPreview.GetHtmlValueProperty();
            section.GetChildren().Add(property, binding);
            return section;
        }
        // Any other label type stops template generation; the message names the type.
        throw new Exception(string.Format(StringResolver.GetString(-997522085), StringResolver.GetString(-997587092), type));
    }

    private static ReportSection CreateEnumSection()
    {
        return ReportPreview.CreateSection<DisplayEnumValueTextEditControl>();
    }

    private static string GetEnumValueProperty()
    {
        return DisplayEnumValueTextEditControl.EnumValueProperty.Name;
    }

    private static ReportSection CreateMoneySection()
    {
        return ReportPreview.CreateSection<Views.UserSettingEmbeddedTemplate>();
    }

    private static string GetMoneyProperty()
    {
        return Views.UserSettingEmbeddedTemplate.MoneyProperty.Name;
    }

    private static ReportSection CreatePercentSection()
    {
        return ReportPreview.CreateSection<Views.PercentValueTextEditControl>();
    }

    private static string GetPercentProperty()
    {
        return Views.PercentValueTextEditControl.PercentProperty.Name;
    }

    private static ReportSection CreateCurrencySection()
    {
        return ReportPreview.CreateSection<Views.PrintingEditorResources>();
    }

    private static string GetCurrencyProperty()
    {
        return Views.PrintingEditorResources.CurrencyProperty.Name;
    }

    /// <summary>
    /// valuePath is path extended by the value's normalized name; for example, path [R] and name N
    /// give [R, N]. The four typed branches bind that path with no mode set. The StandardValue
    /// branch instead goes through AddBinding, which appends the same name itself and makes the
    /// binding OneWay with a format and null text.
    /// </summary>
    private static ReportSection CreateValueSection(NonBlankStringList path, IDescribedValue value)
    {
        System.Type type = value.GetType();
        var valuePath = new NonBlankStringList(path, new string[] { value.GetNormalizedValue() });
        if (ReflectionHelper.IsMatchingGenericType(type, typeof(MoneyValue<>)))
        {
            ReportSection section = ReportPreview.CreateMoneySection();
            section.SetNote(StringResolver.GetString(-997587112));
            var binding = new BindingDescriptor2(valuePath);
            var property = ReportPreview.GetMoneyProperty();
            section.GetChildren().Add(property, binding);
            return section;
        }
        if (ReflectionHelper.IsMatchingGenericType(type, typeof(PercentValue<,>)))
        {
            ReportSection section = ReportPreview.CreatePercentSection();
            section.SetNote(StringResolver.GetString(-997587140));
            var binding = new BindingDescriptor2(valuePath);
            var property = ReportPreview.GetPercentProperty();
            section.GetChildren().Add(property, binding);
            return section;
        }
        if (ReflectionHelper.IsMatchingGenericType(type, typeof(EnumValue<>)))
        {
            ReportSection section = ReportPreview.CreateEnumSection();
            section.SetNote(StringResolver.GetString(-997587191));
            var binding = new BindingDescriptor2(valuePath);
            var property = ReportPreview.GetEnumValueProperty();
            section.GetChildren().Add(property, binding);
            return section;
        }
        if (ReflectionHelper.IsMatchingGenericType(type, typeof(CurrencyValue<>)))
        {
            ReportSection section = ReportPreview.CreateCurrencySection();
            section.SetNote(StringResolver.GetString(-997586983));
            var binding = new BindingDescriptor2(valuePath);
            var property = ReportPreview.GetCurrencyProperty();
            section.GetChildren().Add(property, binding);
            return section;
        }
        if (ReflectionHelper.IsMatchingGenericType(type, typeof(StandardValue<,>)))
        {
            var format = (IBindingFormat)value;
            ReportSection section = ReportPreview.CreateTextEditSection();
            section.SetNote(StringResolver.GetString(-997587010));
            // format is the same object as value, so this passes the same normalized name that
            // valuePath already holds.
            ReportPreview.AddBinding(section, path, format.GetNormalizedValue(), format.StringFormat, format.TargetNullText);
            return section;
        }
        // Any other value type stops template generation; the message names the type.
        throw new Exception(string.Format(StringResolver.GetString(-997522085), StringResolver.GetString(-997460608), type));
    }

    /// <summary>
    /// Fills a resolved format with the code-behind class name, maps the default namespace and a
    /// prefix for the class's namespace and assembly, and parses the UTF-8 bytes. The result must
    /// parse to a DataTemplate, or the cast throws.
    /// </summary>
    private static DataTemplate CreatePageHeaderTemplate()
    {
        var context = new ParserContext();
        var codeBehind = typeof(Views.ReportPageHeader);
        var xaml = string.Format(StringResolver.GetString(-997587047), codeBehind.Name);
        context.XmlnsDictionary.Add(string.Empty, StringResolver.GetString(-997528651));
        context.XmlnsDictionary.Add(StringResolver.GetString(-997587899), TypeNameExtensions.GetNamespaceAndAssembly(codeBehind));
        var stream = new MemoryStream(Encoding.UTF8.GetBytes(xaml));
        try
        {
            return (DataTemplate)XamlReader.Load(stream, context);
        }
        finally
        {
            stream.Dispose();
        }
    }

    /// <summary>
    /// Same steps as CreatePageHeaderTemplate but for ReportPageFooter; both share the format and
    /// the namespace mappings, so a change to one affects the other.
    /// </summary>
    private static DataTemplate CreatePageFooterTemplate()
    {
        var context = new ParserContext();
        var codeBehind = typeof(Views.ReportPageFooter);
        var xaml = string.Format(StringResolver.GetString(-997587047), codeBehind.Name);
        context.XmlnsDictionary.Add(string.Empty, StringResolver.GetString(-997528651));
        context.XmlnsDictionary.Add(StringResolver.GetString(-997587899), TypeNameExtensions.GetNamespaceAndAssembly(codeBehind));
        var stream = new MemoryStream(Encoding.UTF8.GetBytes(xaml));
        try
        {
            return (DataTemplate)XamlReader.Load(stream, context);
        }
        finally
        {
            stream.Dispose();
        }
    }

    /// <summary>
    /// Top-level items are sorted into two fragment lists under a single-element root path. For
    /// example, a form with two single items, one collection item and one empty group yields two
    /// single fragments and one collection fragment; the empty group adds nothing. Item types other
    /// than these three are skipped without error.
    /// </summary>
    private static DataTemplate CreateDetailTemplate(BindingDescriptor form)
    {
        var builder = new ReportPreview.DetailTemplateBuilder();
        var root = new NonBlankStringList(new string[] { StringResolver.GetString(-997587920) });
        foreach (ILabelValue item in form.Items)
        {
            var type = item.GetType();
            if (ReflectionHelper.IsMatchingGenericType(type, typeof(CollectionItem<,,>)))
            {
                var items = (IItemsView)item;
                var xaml = ReportPreview.FormatCollectionItem(root, items);
                builder.GetCollectionItems().Add(xaml);
            }
            else if (ReflectionHelper.IsMatchingGenericType(type, typeof(SingleItem<,>)))
            {
                var xaml = ReportPreview.FormatSingleItem(root, item);
                builder.GetSingleItems().Add(xaml);
            }
            else if (ReflectionHelper.IsMatchingGenericType(type, typeof(ItemGroup<,>)))
            {
                var group = (IItemCollection)item;
                var formatted = ReportPreview.FormatItemGroup(root, group);
                // FormatItemGroup returns no value for a group with no items.
                if (formatted.HasValue())
                {
                    builder.GetCollectionItems().Add(formatted.Value);
                }
            }
        }
        var template = builder.BuildTemplate(form);
        return template;
    }

    /// <summary>
    /// The children are formatted under groupPath, which is path extended by the group's normalized
    /// value name, while the group's own label is formatted under the parent path. Nested groups
    /// recurse through AddItems back into this method. A group with zero items yields an empty
    /// result and builds no formatter.
    /// </summary>
    private static OptionalValue<string> FormatItemGroup(NonBlankStringList path, IItemCollection group)
    {
        if (group.Items.Length != 0)
        {
            var formatter = new ReportPreview.ItemGroupFormatter();
            var groupPath = new NonBlankStringList(path, new string[] { group.Value.GetNormalizedValue() });
            ReportPreview.AddItems(groupPath, group.Items, formatter);
            // Must follow AddItems, because FormatGroup reads the lists that AddItems fills.
            return formatter.FormatGroup(path, group);
        }
        return ResultFactory.Empty();
    }

    /// <summary>
    /// A new formatter is made on every call; it holds only its resolved format string.
    /// </summary>
    private static string FormatCollectionItem(NonBlankStringList path, IItemsView items)
    {
        var formatter = new ReportPreview.CollectionItemFormatter();
        var result = formatter.FormatCollectionItem(path, items);
        return result;
    }

    /// <summary>
    /// Uses the same type dispatch as CreateDetailTemplate for nested items: single items go to the
    /// grid layout list, while collections and non-empty nested groups go to the items-control
    /// list. The recursion goes as deep as the groups are nested.
    /// </summary>
    private static void AddItems(NonBlankStringList path, ILabelValue[] items, ReportPreview.ItemGroupFormatter formatter)
    {
        foreach (ILabelValue item in items)
        {
            var type = item.GetType();
            if (ReflectionHelper.IsMatchingGenericType(type, typeof(CollectionItem<,,>)))
            {
                var view = (IItemsView)item;
                var xaml = ReportPreview.FormatCollectionItem(path, view);
                formatter.ItemsControlItems.Add(xaml);
            }
            else if (ReflectionHelper.IsMatchingGenericType(type, typeof(SingleItem<,>)))
            {
                var xaml = ReportPreview.FormatSingleItem(path, item);
                formatter.GridLayoutItems.Add(xaml);
            }
            else if (ReflectionHelper.IsMatchingGenericType(type, typeof(ItemGroup<,>)))
            {
                var group = (IItemCollection)item;
                var formatted = ReportPreview.FormatItemGroup(path, group);
                if (formatted.HasValue())
                {
                    formatter.ItemsControlItems.Add(formatted.Value);
                }
            }
        }
    }

    /// <summary>
    /// The label and the value are both resolved against the same path and joined by a resolved
    /// format with a newline between them. Either one throws for an unsupported type.
    /// </summary>
    private static string FormatSingleItem(NonBlankStringList path, ILabelValue item)
    {
        var label = ReportPreview.CreateLabelSection(path, item.Label);
        var value = ReportPreview.CreateValueSection(path, item.Value);
        return string.Format(StringResolver.GetString(-997587922), label.BuildDescription(), Environment.NewLine, value.BuildDescription());
    }

    /// <summary>
    /// Collects the top-level fragments while CreateDetailTemplate walks the form, then turns them
    /// into one DataTemplate with BuildTemplate.
    /// </summary>
    private sealed class DetailTemplateBuilder
    {
        private readonly string format;
        private readonly List<string> singleItems;
        private readonly List<string> collectionItems;

        public DetailTemplateBuilder()
        {
            this.singleItems = new List<string>();
            this.collectionItems = new List<string>();
            this.format = StringResolver.GetString(-997588925);
        }

        public List<string> GetSingleItems()
        {
            return this.singleItems;
        }

        public List<string> GetCollectionItems()
        {
            return this.collectionItems;
        }

        public DataTemplate BuildTemplate(BindingDescriptor form)
        {
            var context = new ParserContext();
            var codeBehind = typeof(Views.ReportDetailTemplate);
            // Positions map to format placeholders {0} to {5}: class name, namespace and assembly,
            // form name, single-item count, single fragments joined by newlines, and collection
            // fragments joined by newlines.
            var xaml = string.Format(this.format, new object[]
            {
                codeBehind.Name,
                TypeNameExtensions.GetNamespaceAndAssembly(codeBehind),
                form.Name,
                this.GetSingleItems().Count,
                string.Join(Environment.NewLine, this.GetSingleItems()),
                string.Join(Environment.NewLine, this.GetCollectionItems())
            });
            // The default namespace plus three prefixed ones; the prefix at the last entry is the
            // TextEdit section tag.
            context.XmlnsDictionary.Add(string.Empty, StringResolver.GetString(-997528651));
            context.XmlnsDictionary.Add(StringResolver.GetString(-997522077), StringResolver.GetString(-997529546));
            context.XmlnsDictionary.Add(StringResolver.GetString(-997527799), StringResolver.GetString(-997527805));
            context.XmlnsDictionary.Add(StringResolver.GetString(-997527602), StringResolver.GetString(-997527624));
            var stream = new MemoryStream(Encoding.UTF8.GetBytes(xaml));
            try
            {
                return (DataTemplate)XamlReader.Load(stream, context);
            }
            finally
            {
                stream.Dispose();
            }
        }
    }

    /// <summary>
    /// Per-group accumulator: AddItems fills both lists, then FormatGroup turns them into one
    /// fragment.
    /// </summary>
    private sealed class ItemGroupFormatter : SimpleBindableObject
    {
        private readonly string format;
        private readonly List<string> gridLayoutItems;
        private readonly List<string> itemsControlItems;

        public ItemGroupFormatter()
        {
            this.gridLayoutItems = new List<string>();
            this.itemsControlItems = new List<string>();
            this.format = StringResolver.GetString(-997588401);
        }

        public List<string> GridLayoutItems
        {
            get
            {
                return this.gridLayoutItems;
            }
        }

        public List<string> ItemsControlItems
        {
            get
            {
                return this.itemsControlItems;
            }
        }

        /// <summary>
        /// Uses the same placeholder layout as DetailTemplateBuilder, except that {2} is the
        /// group's label description and {3} counts the grid layout items.
        /// </summary>
        public string FormatGroup(NonBlankStringList path, IItemCollection group)
        {
            var codeBehind = typeof(Views.ReportDetailTemplate);
            return string.Format(this.format, new object[]
            {
                codeBehind.Name,
                TypeNameExtensions.GetNamespaceAndAssembly(codeBehind),
                ReportPreview.CreateLabelSection(path, group.Label).BuildDescription(),
                this.GridLayoutItems.Count,
                string.Join(Environment.NewLine, this.GridLayoutItems),
                string.Join(Environment.NewLine, this.ItemsControlItems)
            });
        }
    }

    /// <summary>
    /// Formats a collection item as one fragment: its label, the path of the collection property
    /// and a template for one element.
    /// </summary>
    private sealed class CollectionItemFormatter : SimpleBindableObject
    {
        private readonly string format;

        public CollectionItemFormatter()
        {
            this.format = StringResolver.GetString(-997524231);
        }

        public string FormatCollectionItem(NonBlankStringList path, IItemsView items)
        {
            var codeBehind = typeof(Views.ReportDetailTemplate);
            return string.Format(this.format, new object[]
            {
                codeBehind.Name,
                TypeNameExtensions.GetNamespaceAndAssembly(codeBehind),
                ReportPreview.CreateLabelSection(path, items.ItemsLabel).BuildDescription(),
                new NonBlankStringList(path, new string[] { items.ItemsPropertyPath }),
                ReportPreview.FormatSingleItem(NonBlankStringList.Empty(), items)
            });
        }
    }
}
