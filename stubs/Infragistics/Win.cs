// Stands in for the third-party controls' shared appearance types and keyed collections.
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
        public FontData FontData { get; } = new();
        public string TextHAlignAsString { get; set; }
    }

    public class AppearanceHolder
    {
        Appearance appearance = new();

        public Appearance Appearance { get => appearance; set => Changes.Set(ref appearance, value); }
        /// <summary>
        /// An image given as an image-list index or key yields null here, so tools show none,
        /// unlike Infragistics, which resolves it against the component's image list.
        /// </summary>
        internal Image Image => appearance?.Image as Image;
    }

    // Items found by index or by key without regard to case; an unknown key throws.
    public class KeyedList<T> : IEnumerable<T> where T : class
    {
        readonly List<T> items = new();
        readonly Func<T, string> keyOf;

        internal KeyedList(Func<T, string> keyOf) => this.keyOf = keyOf;

        public T this[int index] => items[index];
        public T this[string key] => Find(key) ?? throw new KeyNotFoundException(key);

        /// <summary>
        /// Items with a key already present are still added and lookups find the first, while
        /// Infragistics keyed collections throw on a duplicate key.
        /// </summary>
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

    // A control's views of model objects: built anew when the objects shown change, refreshed on any change.
    internal class Views
    {
        readonly List<Action> syncs = new();
        readonly Func<IEnumerable<object>> model;
        readonly Action build;
        List<object> built = new();

        internal Views(Control host, Func<IEnumerable<object>> model, Action build)
        {
            this.model = model;
            this.build = build;
            Changes.Any += Refresh;
            host.Disposed += (s, e) => Changes.Any -= Refresh;
        }

        internal void Add(Action sync) => syncs.Add(sync);

        internal static Button FlatButton(string name)
        {
            Button button = new() { Name = name, FlatStyle = FlatStyle.Flat };
            button.FlatAppearance.BorderSize = 0;
            return button;
        }

        internal void Refresh()
        {
            List<object> now = model()?.ToList();
            if (now == null)
                return;
            if (!now.SequenceEqual(built))
            {
                built = now;
                syncs.Clear();
                build();
            }
            syncs.ForEach(sync => sync());
        }
    }
}
