using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace Solmedex.Helpers
{
    // Shapes an entry's text after Mask: each X takes the next typed character, the mask's other
    // characters (such as the ":" of "XX:XX") are put in between as the text grows.
    public class MaskedBehavior : Behavior<Entry>
    {
        public string Mask { get; set; }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            if (string.IsNullOrEmpty(entry.Text) || string.IsNullOrEmpty(Mask))
                return;

            var typed = entry.Text.Where(c => Mask.IndexOf(c) < 0 || c == 'X').ToList();
            var text = new StringBuilder();
            int next = 0;
            foreach (char m in Mask)
            {
                if (next >= typed.Count)
                    break;
                text.Append(m == 'X' ? typed[next++] : m);
            }
            if (entry.Text != text.ToString())
                entry.Text = text.ToString();
        }
    }
}
