/*
 * Moves keyboard focus to another element when the user finishes an entry with the return key.
 * Attaching subscribes to the Completed event of the host, which is either a plain Entry or the
 * Entry exposed by an ICustomFenrorexEntry wrapper, and detaching unsubscribes the same way. On
 * completion the FocusOn target is resolved by the same two cases, focused, and its cursor placed
 * after any existing text.
 */
using System;
using Fenrorex.Mobile.Common.Behaviors;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Common.Behaviors
{
    /// <summary>
    /// Attach to an Entry or an ICustomFenrorexEntry; when its return key completes, focus moves to
    /// FocusOn.
    /// </summary>
    public class FocusOnReturnBehavior : Behavior
    {
        public VisualElement FocusOn { get; set; }

        protected override void OnAttachedTo(BindableObject bindable)
        {
            base.OnAttachedTo(bindable);

            if (bindable is Entry entry)
            {
                entry.Completed += BindableOnCompleted;
            }
            else
            {
                // A wrapper is subscribed only if GetEntry returns an entry at attach time, so a
                // wrapper whose inner entry appears later is never hooked.
                if (bindable is ICustomFenrorexEntry entryContainer)
                {
                    if (entryContainer.GetEntry() != null)
                    {
                        entryContainer.GetEntry().Completed += BindableOnCompleted;
                    }
                }
            }
        }

        protected override void OnDetachingFrom(BindableObject bindable)
        {
            base.OnDetachingFrom(bindable);

            if (bindable is Entry entry)
            {
                entry.Completed -= BindableOnCompleted;
            }
            else
            {
                if (bindable is ICustomFenrorexEntry entryContainer)
                {
                    if (entryContainer.GetEntry() != null)
                    {
                        entryContainer.GetEntry().Completed -= BindableOnCompleted;
                    }
                }
            }
        }

        private void BindableOnCompleted(object sender, EventArgs args)
        {
            Entry entry = null;

            // A null FocusOn or any other element type leaves entry null, so nothing gets focus.
            if (FocusOn is Entry focusEntry)
            {
                entry = focusEntry;
            }
            else if (FocusOn is ICustomFenrorexEntry focusEntryContainer)
            {
                entry = focusEntryContainer.GetEntry();
            }

            entry?.Focus();

            if (entry != null && !string.IsNullOrEmpty(entry.Text))
            {
                SetCursorPosition(entry);
            }
        }

        private void SetCursorPosition(Entry entry)
        {
            if (entry == null)
            {
                return;
            }

            // For example, text "123" puts the cursor at 3, after the last character.
            entry.CursorPosition = entry.Text?.Length ?? 0;
        }
    }
}
