// Stand-in for the game's UI (namespace Verse). Drawing is text: each widget that shows text writes
// one line to standard output. Input is one pending click (see Click).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Verse
{
    /// <summary>
    /// The pending click: it hits the n-th button (checkbox, option) drawn with its label after it
    /// was set, and is used once.
    /// </summary>
    public static class Click
    {
        static string label;
        static int remaining;

        public static void On(string buttonLabel, int which = 1)
        {
            label = buttonLabel;
            remaining = which;
        }

        internal static bool Hits(string drawnLabel)
        {
            if (drawnLabel != label || --remaining > 0)
            {
                return false;
            }
            label = null;
            return true;
        }
    }

    public static class Widgets
    {
        public static void Label(Rect rect, string label) => Console.WriteLine(label);

        public static bool ButtonText(Rect rect, string label)
        {
            Console.WriteLine($"[{label}]");
            return Click.Hits(label);
        }

        public static void CheckboxLabeled(Rect rect, string label, ref bool checkOn)
        {
            Console.WriteLine((checkOn ? "[x] " : "[ ] ") + label);
            if (Click.Hits(label))
            {
                checkOn = !checkOn;
            }
        }

        /// <summary>A button; its click opens a float menu of the generated options.</summary>
        public static void Dropdown<Target, Payload>(Rect rect, Target target, Func<Target, Payload> getPayload,
            Func<Target, IEnumerable<DropdownMenuElement<Payload>>> menuGenerator, string buttonLabel)
        {
            if (ButtonText(rect, buttonLabel))
            {
                Find.WindowStack.Add(new FloatMenu(menuGenerator(target).Select(e => e.option).ToList()));
            }
        }

        public static void BeginScrollView(Rect outRect, ref Vector2 scrollPosition, Rect viewRect) { }

        public static void EndScrollView() { }

        public static void DrawLineHorizontal(float x, float y, float length) { }

        public class DropdownMenuElement<Payload>
        {
            public FloatMenuOption option;
            public Payload payload;
        }
    }

    public enum GameFont
    {
        Small,
        Medium,
    }

    /// <summary>Sizes are computed from the text: a fixed width per character and height per line.</summary>
    public static class Text
    {
        public static GameFont Font { get; set; }
        public static TextAnchor Anchor { get; set; }

        static float LineHeight => Font == GameFont.Medium ? 30f : 22f;
        static float CharWidth => Font == GameFont.Medium ? 10f : 7f;

        public static Vector2 CalcSize(string text) => new Vector2(text.Length * CharWidth, LineHeight);

        public static float CalcHeight(string text, float width) =>
            text.Split('\n').Sum(line => Math.Max(1f, (float)Math.Ceiling(line.Length * CharWidth / width))) * LineHeight;
    }

    public class Listing_Standard
    {
        Rect rect;

        public void Begin(Rect rect) => this.rect = rect;

        public void CheckboxLabeled(string label, ref bool checkOn)
        {
            Widgets.CheckboxLabeled(rect, label, ref checkOn);
            rect.y += Text.CalcHeight(label, rect.width);
        }

        public void End() { }
    }

    public class FloatMenuOption
    {
        public string Label;
        public Action action;

        public FloatMenuOption(string label, Action action)
        {
            Label = label;
            this.action = action;
        }
    }

    /// <summary>A window of options; clicking one runs its action and closes the menu.</summary>
    public class FloatMenu : Window
    {
        readonly List<FloatMenuOption> options;

        public FloatMenu(List<FloatMenuOption> options)
        {
            this.options = options;
        }

        public override void DoWindowContents(Rect inRect)
        {
            foreach (var option in options)
            {
                if (Widgets.ButtonText(inRect, option.Label))
                {
                    option.action();
                    Close();
                }
            }
        }
    }

    public class DiaOption
    {
        public string text;
        public Action action;

        public DiaOption(string text)
        {
            this.text = text;
        }

        /// <summary>Draws the option as a button; a click runs its action. Returns its height.</summary>
        public float OptOnGUI(Rect rect)
        {
            if (Widgets.ButtonText(rect, text))
            {
                action();
            }
            return Text.CalcHeight(text, rect.width);
        }
    }

    public abstract class Window
    {
        public virtual Vector2 InitialSize => new Vector2(500f, 500f);

        public abstract void DoWindowContents(Rect inRect);

        public void Close() => Find.WindowStack.TryRemove(this);
    }

    public class WindowStack
    {
        public List<Window> Windows { get; } = new List<Window>();

        public void Add(Window window)
        {
            if (!Windows.Contains(window))
            {
                Windows.Add(window);
            }
        }

        public void TryRemove(Window window) => Windows.Remove(window);

        /// <summary>A drawing pass: each open window draws itself with its size.</summary>
        public void WindowStackOnGUI()
        {
            foreach (var window in Windows.ToList())
            {
                window.DoWindowContents(new Rect(0f, 0f, window.InitialSize.x, window.InitialSize.y));
            }
        }
    }
}
