/*
 * Behavior that keeps only digit characters in an Entry's text as it changes. It subscribes to
 * TextChanged when attached and unsubscribes when detached, so the handler lives only while the
 * behavior is on the Entry.
 */
using System.Linq;
using Xamarin.Forms;

namespace WebService2.Helpers
{
    public class EntryNumeric : Behavior<Entry>
    {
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

        static void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            if (!string.IsNullOrWhiteSpace(args.NewTextValue))
            {
                // If any character is not a digit, the text is rebuilt from its digits alone, e.g.
                // "12a3" becomes "123". Empty or whitespace-only text is skipped by the check
                // above.
                bool isValid = args.NewTextValue.ToCharArray().All(x => char.IsDigit(x));
                ((Entry)sender).Text = isValid ? args.NewTextValue : new string(args.NewTextValue.Where(x => char.IsDigit(x)).ToArray());
            }
        }
    }
}
