// Stands in for the third-party controls' shared appearance types, keyed collections and panel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public enum DefaultableBoolean { Default, True, False }

    public class FontData
    {
        public string UnderlineAsString { get; set; }
    }

    public class Appearance
    {
        object image;

        public object Image { get => image; set => Changes.Set(ref image, value); }
        public Color ForeColor { get; set; }
        public Cursor Cursor { get; set; }
        public FontData FontData { get; } = new FontData();
        public string TextHAlignAsString { get; set; }
    }

    public class AppearanceHolder
    {
        Appearance appearance = new Appearance();

        public Appearance Appearance { get => appearance; set => Changes.Set(ref appearance, value); }
        internal Image Image => appearance?.Image as Image;
    }

    // Items found by index or by key without regard to case; an unknown key throws.
    public class KeyedList<T> : IEnumerable<T> where T : class
    {
        readonly List<T> items = new List<T>();
        readonly Func<T, string> keyOf;

        internal KeyedList(Func<T, string> keyOf)
        {
            this.keyOf = keyOf;
        }

        public T this[int index] => items[index];
        public T this[string key] => Find(key) ?? throw new KeyNotFoundException("No item has the key '" + key + "'.");

        public void AddRange(T[] range)
        {
            items.AddRange(range);
            Changes.Raise();
        }

        internal T Find(string key) => items.FirstOrDefault(i => string.Equals(keyOf(i), key, StringComparison.OrdinalIgnoreCase));
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    // Any change to a tool, item, panel or collection refreshes the controls that show them.
    internal static class Changes
    {
        internal static event Action Any;

        internal static void Set<T>(ref T field, T value)
        {
            field = value;
            Raise();
        }

        internal static void Raise() => Any?.Invoke();
    }
}

namespace Infragistics.Win.Misc
{
    public class UltraPanel : Panel
    {
        public UltraPanel()
        {
            ClientArea = new Panel { Dock = DockStyle.Fill };
            Controls.Add(ClientArea);
        }

        public Panel ClientArea { get; }
    }
}
