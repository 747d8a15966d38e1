/*
 * Blocks TextBox input that matches a bindable regular expression of forbidden text. Typed text is
 * checked in PreviewTextInput and dropped by marking the event handled. Pasted text is checked in
 * a pasting handler, and the paste command is cancelled if it matches. With no regex set, all
 * input passes.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace Jalmenex.InterfaceLora.Infrastructure.Details.Behaviors;

internal sealed class RegexInputBehavior : Behavior<TextBox>
{
    public static readonly DependencyProperty RegexProperty =
        DependencyProperty.Register(
            nameof(InvalidRegex), 
            typeof(Regex),
            typeof(RegexInputBehavior), 
            new PropertyMetadata(null));

    public Regex? InvalidRegex
    {
        get => (Regex)GetValue(RegexProperty);
        set => SetValue(RegexProperty, value);
    }
    
    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.PreviewTextInput += OnPreviewTextInput;
        System.Windows.DataObject.AddPastingHandler(AssociatedObject, OnPaste);
    }

    protected override void OnDetaching()
    {
        AssociatedObject.PreviewTextInput -= OnPreviewTextInput;
        System.Windows.DataObject.RemovePastingHandler(AssociatedObject, OnPaste);
        base.OnDetaching();
    }

    private void OnPreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
    {
        // Each typed composition is tested on its own, not the resulting text, so with a pattern
        // like [^0-9]+ typing "a" is rejected while "5" goes through.
        e.Handled = InvalidRegex?.IsMatch(e.Text) == true;
    }
    
    private void OnPaste(object sender, System.Windows.DataObjectPastingEventArgs e)
    {
        // Pastes without a text format are not checked and go ahead.
        if (!e.DataObject.GetDataPresent(System.Windows.DataFormats.Text))
            return;

        var text = e.DataObject.GetData(System.Windows.DataFormats.Text) as string;
        // The whole pasted string is rejected if any part of it matches; nothing is filtered out
        // of it.
        if (text is not null && InvalidRegex?.IsMatch(text) == true)
            e.CancelCommand();
    }
}
