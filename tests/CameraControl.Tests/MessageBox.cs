// The test host's part of WPF: AlbaLib reports errors through MessageBox.Show(string), which
// cannot run here, so this records each message instead of showing it.
using System.Collections.Generic;

namespace System.Windows
{
    public static class MessageBox
    {
        public static readonly List<string> Shown = new List<string>();

        public static void Show(string text)
        {
            lock (Shown)
                Shown.Add(text);
        }
    }
}
