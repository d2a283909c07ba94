// Reads the page a user sees from MAUI's visual tree (no platform draws it here): each visible label, field, switch or
// check box, picker, button, toolbar item and list item with its value, in layout order, and prints it as text.
// List items are made from their templates as a platform's list does. Vendor controls are read by what they hold
// (a Hint over a Content, IsChecked, Value, ItemsSource with SelectedItem, a row's DataItem).
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace PrintCostCalculator3d.Host;

public enum Kind { Label, Field, Toggle, Picker, Button, Toolbar, Item }

/// <summary>One thing shown on the page: its text or value and the names a user calls it by.</summary>
public sealed class Shown(Kind kind, Element element, string text, int depth)
{
    public Kind Kind { get; } = kind;
    public Element Element { get; } = element;
    public string Text { get; } = text;
    public int Depth { get; } = depth;
    public string? Value { get; init; }
    public IReadOnlyList<string> Choices { get; init; } = [];
    public bool Enabled { get; init; } = true;
    /// <summary>A visible view with a background lies over it (later in the same grid cells), so it takes no touches.</summary>
    public bool Covered { get; set; }
    /// <summary>Label, hint, title, placeholder, automation id: what the user calls it by.</summary>
    public List<string> Names { get; } = [];
    /// <summary>A hint or title names it, so no label beside it is taken as its name.</summary>
    public bool Titled { get; set; }
    /// <summary>A label shown as the name of the field beside it.</summary>
    public bool Merged { get; set; }
    /// <summary>A list item's data and its list; for a ListView row, the row's index.</summary>
    public object? Item { get; init; }
    public Element? List { get; init; }
    public int Row { get; init; } = -1;
    /// <summary>A list row's swipe items and context-menu items.</summary>
    public IReadOnlyList<MenuItem> Actions { get; init; } = [];
    public string Name => Names.FirstOrDefault() ?? Text;
}

public static class Screen
{
    static readonly ConditionalWeakTable<Element, Dictionary<object, View>> realised = new();

    /// <summary>The page on top: the last modal page, else the shell's, navigation page's or tab's current page.</summary>
    public static Page? Visible(Window? window)
    {
        Page? page = window?.Page;
        if (page?.Navigation.ModalStack.LastOrDefault() is Page modal) page = modal;
        while (true)
        {
            Page? inner = page switch { Shell s => s.CurrentPage, NavigationPage n => n.CurrentPage, FlyoutPage f => f.Detail, TabbedPage t => t.CurrentPage, _ => null };
            if (inner is null) break;
            page = inner;
        }
        return page;
    }

    public static string Title(Page page)
    {
        string title = Clean(page.Title);
        if (title.Length == 0 && page.Parent is ShellContent content) title = Clean(content.Title);
        string type = page.GetType().Name;
        return title.Length == 0 || title == type ? type : $"{title} · {type}";
    }

    /// <summary>Everything shown on a page (toolbar first) or in a view, in layout order.</summary>
    public static List<Shown> Read(Element root)
    {
        List<Shown> shown = [];
        foreach (ToolbarItem item in (root as Page)?.ToolbarItems ?? [])
            shown.Add(Named(new Shown(Kind.Toolbar, item, Clean(item.Text), 0) { Enabled = item.IsEnabled }, item.Text));
        Walk(root, shown, 0, null);
        for (int i = 0; i < shown.Count; i++)
        {
            Shown s = shown[i];
            if (s.Kind is not (Kind.Field or Kind.Toggle or Kind.Picker) || s.Titled) continue;
            // The label just before it (or, for a switch or box, just after it) names it, one in the same row first.
            bool toggle = s.Kind == Kind.Toggle;
            Shown? label = Label(shown, i - 1, s, true) ?? (toggle ? Label(shown, i + 1, s, true) : null) ?? Label(shown, i - 1, s, false) ?? (toggle ? Label(shown, i + 1, s, false) : null);
            if (label is null) continue;
            label.Merged = true;
            s.Names.Insert(0, label.Text);
        }
        return shown;
    }

    static Shown? Label(List<Shown> shown, int i, Shown field, bool row) =>
        i >= 0 && i < shown.Count && shown[i] is { Kind: Kind.Label, Merged: false } label && label.Depth == field.Depth && Near(label.Element, field.Element, row) ? label : null;

    static bool Near(Element a, Element b, bool row) => a.Parent == b.Parent || !row && (a.Parent?.Parent == b.Parent || a.Parent == b.Parent?.Parent);

    /// <summary>The page as text: title, toolbar, then one line per thing shown.</summary>
    public static string Text(Page? page, List<Shown> shown)
    {
        StringBuilder text = new(page is null ? "" : $"== {Title(page)} =={Environment.NewLine}");
        if (shown.Where(s => s.Kind == Kind.Toolbar).Select(Line).ToList() is { Count: > 0 } toolbar)
            text.AppendLine($"toolbar: {string.Join(" ", toolbar)}");
        foreach (Shown s in shown.Where(s => s.Kind != Kind.Toolbar && !s.Merged))
            text.Append(' ', 2 * s.Depth).AppendLine(Line(s));
        return text.ToString();
    }

    static string Line(Shown s) => s.Kind switch
    {
        Kind.Label => s.Value is null ? s.Text : $"{s.Text} >",
        Kind.Field => $"{s.Name}: [{s.Value}]",
        Kind.Toggle => $"{s.Name}: ({s.Value})",
        Kind.Picker => $"{s.Name}: <{s.Value}>" + (s.Choices.Count == 0 ? "" : $" of {string.Join(" | ", s.Choices.Take(12))}{(s.Choices.Count > 12 ? " | ..." : "")}"),
        Kind.Item => $"{(s.Value is null ? "-" : "*")} {s.Text}" + Actions("swipe", s.Actions.OfType<SwipeItem>()) + Actions("menu", s.Actions.Where(a => a is not SwipeItem)),
        _ => $"[{s.Text}]",
    } + (s.Enabled ? "" : " (disabled)") + (s.Covered ? " (covered)" : "");

    static string Actions(string kind, IEnumerable<MenuItem> items) =>
        items.Select(i => Clean(i.Text)).ToList() is { Count: > 0 } texts ? $" ({kind}: {string.Join(" | ", texts)})" : "";

    static void Walk(Element e, List<Shown> shown, int depth, string? hint)
    {
        if (e is VisualElement { IsVisible: false }) return;
        bool enabled = e is not VisualElement visual || visual.IsEnabled;
        Shown? add = e switch
        {
            Label label => Clean(Text(label)) is { Length: > 0 } text && text != hint ? new Shown(Kind.Label, e, text, depth) { Value = Tappable(e) ? ">" : null } : null,
            InputView input when Get(e, "ItemsSource") is IEnumerable items => Named(new Shown(Kind.Picker, e, "", depth)
            { Value = input.Text, Choices = [.. items.Cast<object?>().Select(i => Display(e, i))], Enabled = enabled && !input.IsReadOnly }, hint, null, input.Placeholder),
            InputView input => Named(new Shown(Kind.Field, e, "", depth)
            { Value = input is Entry { IsPassword: true } ? new string('*', input.Text?.Length ?? 0) : input.Text, Enabled = enabled && !input.IsReadOnly }, hint, null, input.Placeholder),
            DatePicker date => Named(new Shown(Kind.Field, e, "", depth) { Value = date.Date?.ToString(date.Format, CultureInfo.CurrentCulture), Enabled = enabled }, hint),
            TimePicker time => Named(new Shown(Kind.Field, e, "", depth) { Value = time.Time is { } t ? DateTime.Today.Add(t).ToString(time.Format, CultureInfo.CurrentCulture) : null, Enabled = enabled }, hint),
            Picker picker => Named(new Shown(Kind.Picker, e, "", depth)
            { Value = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "", Choices = [.. picker.Items], Enabled = enabled }, hint, picker.Title),
            Switch toggle => Named(new Shown(Kind.Toggle, e, "", depth) { Value = On(toggle.IsToggled), Enabled = enabled }, hint),
            CheckBox box => Named(new Shown(Kind.Toggle, e, "", depth) { Value = On(box.IsChecked), Enabled = enabled }, hint),
            RadioButton radio => Named(new Shown(Kind.Toggle, e, "", depth) { Value = On(radio.IsChecked), Enabled = enabled }, hint, radio.Content as string),
            Button button => Named(new Shown(Kind.Button, e, Clean(button.Text) is { Length: > 0 } text ? text : Unnamed(e, button.Text), depth) { Enabled = enabled }, button.Text),
            ImageButton => Named(new Shown(Kind.Button, e, Unnamed(e), depth) { Enabled = enabled }),
            _ when Has(e, "IsChecked", typeof(bool), typeof(bool?)) => Named(new Shown(Kind.Toggle, e, "", depth) { Value = On(Get(e, "IsChecked") as bool?), Enabled = enabled }, hint),
            _ when e is View && Has(e, "Value", typeof(double), typeof(double?)) && Has(e, "Minimum", typeof(double)) =>
                Named(new Shown(Kind.Field, e, "", depth) { Value = Convert.ToString(Get(e, "Value"), CultureInfo.CurrentCulture), Enabled = enabled }, hint),
            _ => null,
        };
        if (add is not null) { shown.Add(add); return; }
        switch (e)
        {
            case ItemsView items: Items(items, shown, depth); return;
#pragma warning disable CS0618 // ListView is deprecated but still a control a page may hold
            case ListView list: Rows(list, shown, depth); return;
#pragma warning restore CS0618
            case View row when Has(e, "DataItem", typeof(object)):
                Item(shown, row, Get(e, "DataItem"), Ancestors(e).FirstOrDefault(a => Has(a, "ItemsSource", typeof(object))), depth, Get(e, "IsSelected") is true);
                return;
        }
        // A text input layout names the field it holds by its hint (its own hint label is not shown again).
        if (Get(e, "Hint") is string layoutHint && Has(e, "Content", typeof(View))) hint = Clean(layoutHint);
        foreach (Element child in Children(e))
        {
            int from = shown.Count;
            Walk(child, shown, depth, hint);
            if (e is Grid grid && child is View view && Covered(grid, view)) shown.Skip(from).ToList().ForEach(s => s.Covered = true);
        }
    }

    /// <summary>
    /// Whether a later child of the grid lies over all of the child's cells and takes the touches there, as on a device:
    /// visible, with a background, not input-transparent, filling its cells.
    /// </summary>
    static bool Covered(Grid grid, View child) => grid.Children.Skip(grid.Children.IndexOf(child) + 1).OfType<View>().Any(over =>
        over.IsVisible && !over.InputTransparent && (!Brush.IsNullOrEmpty(over.Background) || over.BackgroundColor is not null)
        && over.HorizontalOptions.Alignment == LayoutAlignment.Fill && over.VerticalOptions.Alignment == LayoutAlignment.Fill
        && Grid.GetRow(over) <= Grid.GetRow(child) && Grid.GetRow(over) + Grid.GetRowSpan(over) >= Grid.GetRow(child) + Grid.GetRowSpan(child)
        && Grid.GetColumn(over) <= Grid.GetColumn(child) && Grid.GetColumn(over) + Grid.GetColumnSpan(over) >= Grid.GetColumn(child) + Grid.GetColumnSpan(child));

    static IEnumerable<Element> Children(Element e)
    {
        IEnumerable<Element> children = ((IVisualTreeElement)e).GetVisualChildren().OfType<Element>();
        return e is Grid ? children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn) : children;
    }

    /// <summary>Whether a tap on the element does something: it or one of its three nearest holders has a tap gesture or command.</summary>
    static bool Tappable(Element e) => new[] { e }.Concat(Ancestors(e).Take(3)).Any(a => a is not ItemsView && TapOf(a) is not null);

    /// <summary>The tap gesture, or else the tap command, of an element (not a button's own command, nor a swipe or menu item's).</summary>
    internal static object? TapOf(Element e) =>
        e is View { IsEnabled: true } view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault(t => t.NumberOfTapsRequired <= 1) is { } tap ? tap
        : e is not Button and not ImageButton and not MenuItem ? Get(e, "Command") as System.Windows.Input.ICommand : null;

    internal static IEnumerable<Element> Ancestors(Element e)
    {
        for (Element? a = e.Parent; a is not null and not Page; a = a.Parent) yield return a;
    }

    /// <summary>A list item: its labels make one line, then its swipe and context-menu items; its buttons, fields and switches follow, one level in.</summary>
    static void Item(List<Shown> shown, View view, object? data, Element? list, int depth, bool selected, int row = -1)
    {
        List<Shown> inner = [];
        foreach (Element part in Has(view, "DataItem", typeof(object)) ? Children(view) : [view]) Walk(part, inner, depth + 1, null);
        List<string> texts = [.. inner.Where(s => s.Kind == Kind.Label).Select(s => s.Text)];
        string text = texts.Count > 0 ? string.Join(" | ", texts) : Clean(Convert.ToString(data, CultureInfo.CurrentCulture));
        Shown item = new(Kind.Item, view, text, depth) { Item = data, List = list, Row = row, Value = selected ? "selected" : null, Actions = [.. Actions(view)] };
        item.Names.Add(text);
        item.Names.AddRange(texts);
        shown.Add(item);
        foreach (Shown s in inner.Where(s => s.Kind != Kind.Label))
        {
            if (s.Names.Count == 0) s.Names.Add(text);
            shown.Add(s);
        }
    }

    /// <summary>The swipe items of a row's swipe views and the items of its views' context menus (visible ones).</summary>
    static IEnumerable<MenuItem> Actions(Element e) =>
        (e is SwipeView swipe ? new[] { swipe.LeftItems, swipe.RightItems, swipe.TopItems, swipe.BottomItems }.SelectMany(i => i).OfType<SwipeItem>().Where(i => i.IsVisible) : [])
        .Concat<MenuItem>(e is View view && FlyoutBase.GetContextFlyout(view) is MenuFlyout menu ? menu.OfType<MenuFlyoutItem>() : [])
        .Concat(e is ItemsView or Button or ImageButton ? [] : ((IVisualTreeElement)e).GetVisualChildren().OfType<Element>().SelectMany(Actions));

    /// <summary>A CollectionView's or CarouselView's header, items (grouped or not) or empty view, and footer.</summary>
    static void Items(ItemsView view, List<Shown> shown, int depth)
    {
        Dictionary<object, View> cache = realised.GetOrCreateValue(view);
        HashSet<object> seen = [];
        View Realise(object? data, DataTemplate? template, object key)
        {
            seen.Add(key);
            if (cache.TryGetValue(key, out View? made)) return made;
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(data, view);
            object? content = template?.CreateContent();
            made = content as View ?? (content as ViewCell)?.View ?? new Label { Text = Convert.ToString(data, CultureInfo.CurrentCulture) };
            made.BindingContext = data;
            view.AddLogicalChild(made);
            return cache[key] = made;
        }
        void Extra(object? value, DataTemplate? template, string key)
        {
            if (template is not null) Walk(Realise(value, template, key), shown, depth, null);
            else if (value is View v) Walk(v, shown, depth, null);
            else if (Clean(Convert.ToString(value, CultureInfo.CurrentCulture)) is { Length: > 0 } text) shown.Add(new Shown(Kind.Label, view, text, depth));
        }
        bool Selected(object? data) => view is SelectableItemsView s && data is not null
            && (s.SelectionMode == SelectionMode.Multiple ? s.SelectedItems?.Contains(data) == true : Equals(s.SelectedItem, data));
        void One(object? data)
        {
            View made = Realise(data, view.ItemTemplate, data ?? shown.Count);
            Item(shown, made, data, view, depth, Selected(data));
        }

        if (view is StructuredItemsView structured) Extra(structured.Header, structured.HeaderTemplate, "\0header");
        List<object?> items = [.. view.ItemsSource?.Cast<object?>() ?? []];
        if (items.Count == 0) Extra(view.EmptyView, view.EmptyViewTemplate, "\0empty");
        foreach (object? data in items)
        {
            if (view is GroupableItemsView { IsGrouped: true } grouped && data is IEnumerable group)
            {
                Extra(data, grouped.GroupHeaderTemplate, $"\0group{RuntimeHelpers.GetHashCode(data)}");
                foreach (object? member in group) One(member);
            }
            else One(data);
        }
        if (view is StructuredItemsView footer) Extra(footer.Footer, footer.FooterTemplate, "\0footer");
        foreach (object gone in cache.Keys.Where(k => !seen.Contains(k)).ToList())
        {
            view.RemoveLogicalChild(cache[gone]);
            cache.Remove(gone);
        }
    }

#pragma warning disable CS0618 // ListView is deprecated but still a control a page may hold
    /// <summary>A ListView's rows, made by the list itself (TemplatedItems).</summary>
    static void Rows(ListView list, List<Shown> shown, int depth)
    {
        ITemplatedItemsList<Cell> cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
        for (int i = 0; i < cells.Count; i++)
        {
            Cell cell = cells[i];
            View view = cell switch
            {
                ViewCell viewCell => viewCell.View,
                TextCell text => new Label { Text = string.Join(" | ", new[] { text.Text, text.Detail }.Where(t => !string.IsNullOrEmpty(t))) },
                _ => new Label { Text = Convert.ToString(cell.BindingContext, CultureInfo.CurrentCulture) },
            };
            Item(shown, view, cell.BindingContext, list, depth, list.SelectedItem is { } selected && Equals(selected, cell.BindingContext), i);
        }
    }
#pragma warning restore CS0618

    static Shown Named(Shown shown, string? title = null, string? heading = null, string? placeholder = null)
    {
        foreach (string? name in new[] { title, heading }.Select(n => Clean(n)).Where(n => n.Length > 0))
        {
            shown.Names.Add(name);
            shown.Titled = true;
        }
        foreach (string? name in new[] { placeholder, shown.Element.AutomationId, SemanticProperties.GetDescription(shown.Element) }.Select(n => Clean(n)))
            if (name.Length > 0) shown.Names.Add(name);
        return shown;
    }

    static string Unnamed(Element e, string? glyph = null) => Clean(e.AutomationId) is { Length: > 0 } id ? id : Clean(SemanticProperties.GetDescription(e)) is { Length: > 0 } d ? d
        : glyph is not null && glyphs.TryGetValue(glyph.Trim(), out string? icon) ? $"(icon) {icon}" : "(icon)";

    /// <summary>The icon fonts' glyphs by name (each glyph has a code point of its own), so an icon button reads as the icon it shows.</summary>
    static readonly Dictionary<string, string> glyphs = new[] { typeof(TelmeNia.Shared.FontIcons.MaterialIcons), typeof(TelmeNia.Shared.Syncfusion.FontIcons.SyncfusionIcons) }
        .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static)).Where(f => f.IsLiteral).ToDictionary(f => (string)f.GetRawConstantValue()!, f => f.Name);

    static string On(bool? on) => on switch { true => "on", false => "off", null => "-" };

    static string? Text(Label label) => label.FormattedText is { } formatted ? string.Concat(formatted.Spans.Select(s => s.Text)) : label.Text;

    /// <summary>The text of <paramref name="item"/> as a drop-down shows it (DisplayMemberPath, else the item).</summary>
    internal static string Display(Element control, object? item)
    {
        object? value = item;
        if (Get(control, "DisplayMemberPath") is string { Length: > 0 } path)
            foreach (string part in path.Split('.')) value = Get(value, part);
        return Clean(Convert.ToString(value, CultureInfo.CurrentCulture));
    }

    /// <summary>Text without icon-font glyphs (private use code points), on one line.</summary>
    public static string Clean(string? text)
    {
        if (string.IsNullOrEmpty(text)) return string.Empty;
        StringBuilder clean = new(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            int code = char.IsSurrogatePair(text, i) ? char.ConvertToUtf32(text[i], text[++i]) : text[i];
            if (code is >= 0xE000 and <= 0xF8FF or >= 0xF0000) continue;
            clean.Append(char.ConvertFromUtf32(code is '\r' or '\n' or '\t' ? ' ' : code));
        }
        return string.Join(' ', clean.ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries));
    }

    internal static PropertyInfo? Property(object? o, string name) =>
        o?.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.Name == name && p.GetIndexParameters().Length == 0).OrderBy(p => p.DeclaringType == o.GetType() ? 0 : 1).FirstOrDefault();

    internal static object? Get(object? o, string name) => Property(o, name)?.GetValue(o);

    static bool Has(object o, string name, params Type[] types) => Property(o, name) is { } p && types.Any(t => t.IsAssignableFrom(p.PropertyType));
}
