/*
 * Groups a TextBox's text into fixed-size blocks joined by a separator while the user types.
 * Formatting is deferred to idle time and keeps the caret after the same data characters.
 * Backspace or Delete next to a separator removes the neighbouring data character instead of the
 * separator.
 */
using Microsoft.Xaml.Behaviors;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Jalmenex.InterfaceLora.Infrastructure.Details.Behaviors;

internal sealed class GroupTextFormatBehavior : Behavior<TextBox>
{
    /// <summary>
    /// Default group size is 2. GroupSize is used with / and %, so it has to be positive.
    /// </summary>
    public static readonly DependencyProperty GroupSizeProperty =
        DependencyProperty.Register(nameof(GroupSize), typeof(int), typeof(GroupTextFormatBehavior), new PropertyMetadata(2));

    public static readonly DependencyProperty SeparatorProperty =
        DependencyProperty.Register(nameof(Separator), typeof(char), typeof(GroupTextFormatBehavior), new PropertyMetadata(' '));

    /// <summary>
    /// Set only while this behavior writes Text, so the TextChanged raised by that write does not
    /// schedule another pass.
    /// </summary>
    private bool _isFormatting;

    public int GroupSize
    {
        get => (int)GetValue(GroupSizeProperty);
        set => SetValue(GroupSizeProperty, value);
    }

    public char Separator
    {
        get => (char)GetValue(SeparatorProperty);
        set => SetValue(SeparatorProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.TextChanged += OnTextChanged;
        AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
    }

    protected override void OnDetaching()
    {
        AssociatedObject.TextChanged -= OnTextChanged;
        AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;
        base.OnDetaching();
    }

    private void OnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (_isFormatting)
        {
            return;
        }

        // Runs after the current input has been applied. Every TextChanged outside formatting
        // schedules its own pass.
        AssociatedObject.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(FormatText));
    }

    private void FormatText()
    {
        var textBox = AssociatedObject;
        var originalText = textBox.Text;
        // Formatting always starts again from the text with every separator removed, so existing
        // separators never accumulate.
        var rawText = originalText.Replace(Separator.ToString(), "");
        var formattedText = ApplyFormat();

        // Counts the data characters before the old caret and adds one separator per full group.
        // If the result falls past the end of the text, it is clamped to the text length.
        int CalculateFormattedCaretIndex()
        {
            int rawCaretIndex = 0, separatorsBeforeCaret = 0;
            for (int i = 0; i < textBox.CaretIndex && i < originalText.Length; i++)
            {
                if (originalText[i] != Separator)
                {
                    rawCaretIndex++;
                }
            }
            // With GroupSize 2 and raw text "ABCD" with the caret at the end: rawCaretIndex 4
            // gives 2 separators and index 6, but "AB CD" has length 5, so the caret goes to 5.
            // With "ABC" and the caret at 3, it goes to 4, the end of "AB C".
            separatorsBeforeCaret = rawCaretIndex / GroupSize;
            int calculatedCaretIndex = rawCaretIndex + separatorsBeforeCaret;
            return calculatedCaretIndex <= formattedText.Length
                ? calculatedCaretIndex
                : formattedText.Length;
        }

        string ApplyFormat()
        {
            var sb = new StringBuilder();
            for (int i = 0; i < rawText.Length; i++)
            {
                if (i > 0 && i % GroupSize == 0)
                {
                    sb.Append(Separator);
                }
                sb.Append(rawText[i]);
            }
            return sb.ToString();
        }

        // Returning when nothing changes ends the cycle, since the write below raises TextChanged
        // again.
        if (formattedText == originalText)
        {
            return;
        }

        var caretIndex = CalculateFormattedCaretIndex();
        _isFormatting = true;
        textBox.Text = formattedText;
        textBox.CaretIndex = caretIndex;
        _isFormatting = false;
    }

    private void OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        var textBox = AssociatedObject;

        // Backspace just after a separator moves the caret before it and deletes the data
        // character before that. With "AB CD" and the caret at 3, 'B' is removed, and the next
        // pass regroups "ACD" as "AC D".
        if (e.Key == Key.Back &&
            textBox.SelectionLength == 0 &&
            textBox.CaretIndex > 0 &&
            textBox.Text[textBox.CaretIndex - 1] == Separator)
        {
            textBox.CaretIndex--;
            textBox.Select(textBox.CaretIndex - 1, 1);
            textBox.SelectedText = string.Empty;
            e.Handled = true;
        }
        else if (e.Key == Key.Delete &&
                 textBox.SelectionLength == 0 &&
                 textBox.CaretIndex < textBox.Text.Length &&
                 textBox.Text[textBox.CaretIndex] == Separator)
        {
            textBox.Select(textBox.CaretIndex + 1, 1);
            textBox.SelectedText = string.Empty;
            e.Handled = true;
        }
    }
}
