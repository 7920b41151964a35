// Part of the phone stand-in: the text screen. It prints the page shown, numbering what a user can act on,
// and carries out the commands typed: N taps, "N text" types, "tab N", "back", "refresh N".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace TextPhone
{
    public partial class Phone
    {
        readonly List<Action<string>> _actions = new List<Action<string>>();
        readonly List<ListView> _lists = new List<ListView>();
        StringBuilder _screen;

        public string Render()
        {
            _actions.Clear();
            _lists.Clear();
            _screen = new StringBuilder();
            if (Dialog != null)
            {
                _screen.AppendLine($"== {Dialog.Title} ==");
                if (!string.IsNullOrEmpty(Dialog.Message))
                    _screen.AppendLine(Dialog.Message);
                foreach (var button in Dialog.Buttons)
                    Act($"({button})", _ => Dialog.Answer(button));
                return _screen.ToString();
            }
            var shown = Shown;
            _screen.AppendLine($"== {shown.Title} ==");
            var page = ShownContent;
            if (shown is TabbedPage tabs)
                _screen.AppendLine("tabs: " + string.Join("  ", tabs.Children.Select((tab, i) => tab == page ? $"{i + 1} [{tab.Title}]" : $"{i + 1} {tab.Title}")));
            foreach (var item in page.ToolbarItems.Concat(shown == page ? new ToolbarItem[0] : shown.ToolbarItems))
                Act($"<{item.Text}>", _ => ((IMenuItemController)item).Activate());
            Walk(page);
            return _screen.ToString();
        }

        void Act(string text, Action<string> action)
        {
            _actions.Add(action);
            _screen.AppendLine($"{_actions.Count,3}. {text}");
        }

        void Walk(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Label label when !string.IsNullOrEmpty(label.Text):
                    _screen.AppendLine("     " + label.Text);
                    break;
                case InputView input:
                    var text = input is Entry entry && entry.IsPassword ? new string('*', input.Text?.Length ?? 0) : input.Text;
                    Act($"[{input.Placeholder}: {text}]", typed => input.Text = typed);
                    break;
                case Button button:
                    Act($"({button.Text ?? (button.ImageSource as FileImageSource)?.File})" + (button.IsEnabled ? "" : " disabled"), _ => ((IButtonController)button).SendClicked());
                    break;
                case ActivityIndicator indicator when indicator.IsRunning:
                    _screen.AppendLine("     (busy...)");
                    break;
                case ListView list:
                    WalkList(list);
                    return;
            }
            if (element is View view)
                foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                    Act($"(tap {view.LogicalChildren.OfType<Image>().Select(i => (i.Source as FileImageSource)?.File).FirstOrDefault() ?? view.GetType().Name})", _ => tap.SendTapped(view));
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Walk(child);
        }

        void WalkList(ListView list)
        {
            _lists.Add(list);
            _screen.AppendLine($"     list {_lists.Count}" + (list.IsRefreshing ? " (refreshing...)" : ""));
            var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (var i = 0; i < cells.Count; i++)
            {
                var cell = cells[i];
                var row = i;
                Act("| " + string.Join("  ", cell is ViewCell viewCell ? Labels(viewCell.View) : new string[0]), _ => list.NotifyRowTapped(row, cell));
                foreach (var menu in cell.ContextActions)
                    Act($"  ({menu.Text})", _ => ((IMenuItemController)menu).Activate());
            }
        }

        static IEnumerable<string> Labels(Element element)
            => (element is Label label ? new[] { label.Text } : new string[0])
                .Concat(((IElementController)element).LogicalChildren.SelectMany(Labels));

        /// <summary>
        /// Carries out one command line; false for "quit".
        /// </summary>
        public bool Do(string line)
        {
            var words = line.Trim().Split(' ', 2);
            int.TryParse(words.Length > 1 ? words[1] : "", out var second);
            switch (words[0])
            {
                case "quit":
                    return false;
                case "back":
                    Application.Current.MainPage.SendBackButtonPressed();
                    break;
                case "tab" when Shown is TabbedPage tabs && second >= 1 && second <= tabs.Children.Count:
                    tabs.CurrentPage = tabs.Children[second - 1];
                    break;
                case "refresh" when second >= 1 && second <= _lists.Count:
                    _lists[second - 1].BeginRefresh();
                    break;
                default:
                    if (int.TryParse(words[0], out var number) && number >= 1 && number <= _actions.Count)
                        _actions[number - 1](words.Length > 1 ? words[1] : "");
                    else
                        Output?.WriteLine("? commands: N (tap), N text (type), tab N, back, refresh N, quit");
                    break;
            }
            return true;
        }
    }
}
