/*
 * Forces a TextBox's text to uppercase as it changes, keeping the caret where it was.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows.Controls;

namespace Jalmenex.InterfaceLora.Infrastructure.Details.Behaviors;

internal sealed class UppercaseTextBehavior : Behavior<TextBox>
{
    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.TextChanged += OnTextChanged;
    }

    protected override void OnDetaching()
    {
        AssociatedObject.TextChanged -= OnTextChanged;
        base.OnDetaching();
    }

    private void OnTextChanged(object sender, TextChangedEventArgs e)
    {
        var textBox = AssociatedObject;
        if (string.IsNullOrEmpty(textBox.Text))
        {
            return;
        }

        int caretIndex = textBox.CaretIndex;
        string upper = textBox.Text.ToUpperInvariant();
        // Ends the recursion, because the write below raises TextChanged again and the text is
        // then already uppercase.
        if (textBox.Text == upper)
        {
            return;
        }

        textBox.Text = upper;
        // The caret index is restored because replacing Text would otherwise move it. Invariant
        // uppercasing keeps the hex letters used here the same length, so the old index still
        // fits.
        textBox.CaretIndex = caretIndex;
    }
}
