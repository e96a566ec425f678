// Stands in for the phone's display and touch screen: draws the current page, its tab bar, any modal page and alert
// as text, numbering what can be tapped, typed into, switched or picked.
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Maui.Controls.Internals;

namespace Phone;

sealed class Target
{
    public int Number;
    public Element Element;
    public Action Tap;
    public readonly List<string> Lines = new();

    public string Label => string.Join(" ", Lines);
}

sealed class TextScreen
{
    static readonly MethodInfo sendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.NonPublic | BindingFlags.Instance);

    readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> realised = new();
    readonly StringBuilder text = new();
    readonly List<Target> open = new();
    List<Target> targets;
    bool numbering;
    Target pending;
    List<string> row;

    public IReadOnlyList<Target> Targets { get; private set; } = [];

    public string Draw(Shell shell, Alert alert)
    {
        text.Clear();
        targets = new();
        // Shell.CurrentPage is the top modal page when there is one; the page under it is the section's.
        var section = shell.CurrentItem?.CurrentItem;
        var page = section?.Stack.Count > 1 ? section.Stack[^1] : (section?.CurrentItem as IShellContentController)?.Page;
        var modals = shell.Navigation.ModalStack;
        numbering = modals.Count == 0 && alert == null;
        if (page != null)
        {
            if (!string.IsNullOrEmpty(page.Title) && Shell.GetNavBarIsVisible(page))
                Line($"== {page.Title} ==");
            Walk(page);
        }
        if (shell.CurrentItem is { Items.Count: > 1 } item && page != null && Shell.GetTabBarIsVisible(page))
        {
            var tabs = item.Items.Select(tab => Tappable(tab, tab.Title, () => ((IShellItemController)item).ProposeSection(tab, true))
                + (tab == item.CurrentItem ? "*" : ""));
            Line("-- " + string.Join(" | ", tabs) + " --");
        }
        foreach (var modal in modals)
        {
            numbering = modal == modals[^1] && alert == null;
            Line("-------- over it --------");
            Walk(modal);
        }
        if (alert != null)
        {
            numbering = true;
            Line($"-------- alert --------");
            Line(alert.Title);
            Line(alert.Message);
            var buttons = new[] { (alert.Accept, true), (alert.Cancel, false) }.Where(b => b.Item1 != null)
                .Select(b => Tappable(null, b.Item1, () => alert.Answer.TrySetResult(b.Item2)));
            Line(string.Join("  ", buttons));
        }
        Targets = targets;
        return text.ToString().TrimEnd();
    }

    string Tappable(Element element, string label, Action tap)
    {
        if (!numbering)
            return label;
        var target = new Target { Number = targets.Count + 1, Element = element, Tap = tap };
        target.Lines.Add(label);
        targets.Add(target);
        return $"[{target.Number}] {label}";
    }

    void Line(string line)
    {
        if (string.IsNullOrWhiteSpace(line))
            return;
        foreach (var target in open)
            target.Lines.Add(line);
        if (pending != null)
        {
            line = $"[{pending.Number}] {line}";
            pending = null;
        }
        Emit(line);
    }

    void Emit(string line)
    {
        if (row != null)
            row.Add(line);
        else
            text.AppendLine(line);
    }

    // Views side by side share a line, unless there are too many to read that way.
    void Row(IEnumerable<Element> children)
    {
        var outer = row;
        var first = targets.Count;
        row = new();
        foreach (var child in children)
            Walk(child);
        var parts = row;
        row = outer;
        if (parts.Count == 0)
            return;
        if (parts.Count > 6 || parts.Sum(p => p.Length) > 120)
        {
            parts.ForEach(Emit);
            return;
        }
        var line = string.Join("  ", parts);
        Emit(line);
        // What shares the line names a control on it, e.g. a check box's text.
        foreach (var target in targets.Skip(first))
            target.Lines.Add(Regex.Replace(line, @"\[\d+\] ", ""));
    }

    // Something the user can act on: numbered, and its label made of the lines drawn inside it.
    void Control(Element element, string line, Action tap = null, Action inner = null)
    {
        if (!numbering || (tap == null && element is not (InputView or Switch or CheckBox or TimePicker or DatePicker or Picker)))
        {
            Line(line);
            inner?.Invoke();
            return;
        }
        var target = new Target { Number = targets.Count + 1, Element = element, Tap = tap };
        targets.Add(target);
        pending = target;
        open.Add(target);
        Line(line);
        inner?.Invoke();
        open.Remove(target);
        if (pending == target)
        {
            pending = null;
            var label = element is Image image ? $"<{ImageName(image.Source)}>" : $"({element.GetType().Name})";
            target.Lines.Add(label);
            Emit($"[{target.Number}] {label}");
        }
    }

    static string Disabled(VisualElement e) => e.IsEnabled ? "" : " (disabled)";

    static string ImageName(ImageSource source) => source switch
    {
        FileImageSource f => f.File,
        UriImageSource u => u.Uri?.ToString(),
        null => null,
        _ => source.GetType().Name
    };

    void Walk(Element element)
    {
        if (element is VisualElement { IsVisible: false })
            return;
        var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
        if (tap != null && element is VisualElement { IsEnabled: true })
        {
            var view = (View)element;
            Control(element, null, () => sendTapped.Invoke(tap, [view, null]), () => Draw(element));
            return;
        }
        Draw(element);
    }

    void Draw(Element element)
    {
        switch (element)
        {
            case Label label:
                Line(label.FormattedText?.ToString() ?? label.Text);
                return;
            case Button button:
                Control(button, $"{button.Text}{Disabled(button)}", () => ((IButton)button).Clicked());
                return;
            case ImageButton button:
                Control(button, $"<{ImageName(button.Source) ?? "image"}>{Disabled(button)}", () => ((IButton)button).Clicked());
                return;
            case RadioButton radio:
                Control(radio, $"({(radio.IsChecked ? "o" : " ")}) {radio.Content}", () => ((IRadioButton)radio).IsChecked = true);
                return;
            case InputView input when input is Entry or Editor:
                // A password entry prints one * per character; Android's password field draws a
                // dot per character instead.
                var shown = (input as Entry)?.IsPassword == true ? new string('*', input.Text?.Length ?? 0) : input.Text;
                Control(input, string.IsNullOrEmpty(shown) ? $"[{input.Placeholder} ____]" : $"[{shown}]");
                return;
            case Switch toggle:
                Control(toggle, $"Switch: {(toggle.IsToggled ? "on" : "off")}", () => toggle.IsToggled = !toggle.IsToggled);
                return;
            case CheckBox check:
                Control(check, $"[{(check.IsChecked ? "x" : " ")}]", () => check.IsChecked = !check.IsChecked);
                return;
            case TimePicker time:
                // Always the TimeSpan's hours and minutes, such as 14:05; the picker's Format,
                // which the MAUI control applies to the time it shows, is ignored here.
                Control(time, $"Time: {time.Time:hh\\:mm}");
                return;
            case DatePicker date:
                // Always year, month and day in that order; the picker's Format, which the MAUI
                // control applies, is ignored here.
                Control(date, $"Date: {date.Date:yyyy-MM-dd}");
                return;
            case Picker picker:
                Control(picker, $"Picker: {picker.SelectedItem ?? picker.Title}");
                return;
            case ItemsView items:
                DrawItems(items);
                return;
            case HorizontalStackLayout or StackLayout { Orientation: StackOrientation.Horizontal }:
                Row(((Layout)element).Children.OfType<Element>());
                return;
            case Grid grid:
                foreach (var cells in grid.Children.OfType<View>().GroupBy(Grid.GetRow).OrderBy(g => g.Key))
                {
                    if (cells.Count() > 1)
                        Row(cells);
                    else
                        Walk(cells.First());
                }
                return;
        }
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
            Walk(child);
    }

    void DrawItems(ItemsView view)
    {
        DrawExtra(view, (view as StructuredItemsView)?.Header);
        // Every item is drawn, not only those that would fit on the screen, as Android's
        // RecyclerView-backed CollectionView would show.
        var source = view.ItemsSource?.Cast<object>().ToList() ?? [];
        if (source.Count == 0)
            DrawExtra(view, view.EmptyView);
        // An item keeps the view first made for it, matched by reference, for as long as the
        // ItemsView lives; Android recycles item views across items instead, so view state here
        // never passes from one item to another.
        var old = realised.TryGetValue(view, out var cache) ? cache : new(ReferenceEqualityComparer.Instance);
        var now = new Dictionary<object, View>(ReferenceEqualityComparer.Instance);
        var grouped = view is GroupableItemsView { IsGrouped: true } groupable ? groupable : null;
        foreach (var entry in source)
        {
            if (grouped == null)
            {
                DrawItem(view, entry, view.ItemTemplate, old, now);
                continue;
            }
            if (grouped.GroupHeaderTemplate != null)
                DrawItem(view, entry, grouped.GroupHeaderTemplate, old, now, selectable: false);
            foreach (var member in (entry as IEnumerable)?.Cast<object>() ?? [])
                DrawItem(view, member, view.ItemTemplate, old, now);
        }
        realised.AddOrUpdate(view, now);
        DrawExtra(view, (view as StructuredItemsView)?.Footer);
    }

    void DrawExtra(ItemsView view, object extra)
    {
        if (extra is View content)
        {
            if (content.Parent == null)
                content.Parent = view;
            Walk(content);
        }
        else
            Line(extra?.ToString());
    }

    void DrawItem(ItemsView view, object item, DataTemplate template, Dictionary<object, View> old, Dictionary<object, View> now, bool selectable = true)
    {
        if (template is DataTemplateSelector selector)
            template = selector.SelectTemplate(item, view);
        if (template == null)
        {
            Line(item?.ToString());
            return;
        }
        if (!old.TryGetValue(item, out var shown) || shown == null)
        {
            shown = template.CreateContent() as View;
            if (shown == null)
                return;
            shown.Parent = view;
            shown.BindingContext = item;
        }
        now.TryAdd(item, shown);
        if (selectable && view is SelectableItemsView { SelectionMode: not SelectionMode.None } selecting)
            Control(shown, null, () => Select(selecting, item), () => Walk(shown));
        else
            Walk(shown);
    }

    static void Select(SelectableItemsView view, object item)
    {
        if (view.SelectionMode == SelectionMode.Single)
            view.SelectedItem = item;
        else if (!view.SelectedItems.Remove(item))
            view.SelectedItems.Add(item);
    }
}
