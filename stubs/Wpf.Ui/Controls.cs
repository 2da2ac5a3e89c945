// Stand-in for the WPF-UI control library (XAML namespace http://schemas.lepo.co/wpfui/2022/xaml),
// which NuGet does not serve here. It holds only what TorvoLin's views use, built on WPF's own
// controls.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.lepo.co/wpfui/2022/xaml", "Wpf.Ui.Controls")]

namespace Wpf.Ui.Controls;

public enum ControlAppearance
{
    Secondary,
    Primary
}

public class Button : System.Windows.Controls.Button
{
    private ControlAppearance appearance;

    /// <summary>
    /// Primary paints the button in the system accent colours; Secondary keeps the standard look.
    /// </summary>
    public ControlAppearance Appearance
    {
        get => appearance;
        set
        {
            appearance = value;
            if (value == ControlAppearance.Primary)
            {
                Background = SystemColors.HighlightBrush;
                Foreground = SystemColors.HighlightTextBrush;
            }
            else
            {
                ClearValue(BackgroundProperty);
                ClearValue(ForegroundProperty);
            }
        }
    }
}

public class TextBox : System.Windows.Controls.TextBox
{
    private string? placeholderText;

    public string? PlaceholderText
    {
        get => placeholderText;
        set
        {
            placeholderText = value;
            Placeholder.Show(this, placeholderText, Text.Length == 0);
        }
    }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
        base.OnTextChanged(e);
        Placeholder.Show(this, placeholderText, Text.Length == 0);
    }
}

/// <summary>
/// A text box that takes only a number with at most MaxDecimalPlaces decimals.
/// </summary>
public class NumberBox : TextBox
{
    public int MaxDecimalPlaces { get; set; } = 6;

    protected override void OnPreviewTextInput(TextCompositionEventArgs e)
    {
        string text = Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, e.Text);
        int separator = text.IndexOfAny(['.', ',']);
        bool isNumber = text == "-" || double.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out _);
        bool tooManyDecimals = separator >= 0 && (MaxDecimalPlaces == 0 || text.Length - separator - 1 > MaxDecimalPlaces);
        e.Handled = !isNumber || tooManyDecimals;
        base.OnPreviewTextInput(e);
    }
}

/// <summary>
/// WPF's own PasswordBox is sealed, so this one wraps it.
/// </summary>
public class PasswordBox : ContentControl
{
    private readonly System.Windows.Controls.PasswordBox box = new();
    private string? placeholderText;

    public PasswordBox()
    {
        Content = box;
        box.PasswordChanged += (_, _) => Placeholder.Show(box, placeholderText, box.Password.Length == 0);
    }

    public string Password
    {
        get => box.Password;
        set => box.Password = value;
    }

    public string? PlaceholderText
    {
        get => placeholderText;
        set
        {
            placeholderText = value;
            Placeholder.Show(box, placeholderText, box.Password.Length == 0);
        }
    }
}

/// <summary>
/// A popup that shows its Content beside its parent; Placement and IsOpen come from Popup.
/// </summary>
public class Flyout : Popup
{
    private readonly ContentPresenter presenter = new();

    public Flyout()
    {
        Child = new Border
        {
            Background = SystemColors.InfoBrush,
            BorderBrush = SystemColors.ActiveBorderBrush,
            BorderThickness = new Thickness(1),
            Padding = new Thickness(8),
            Child = presenter
        };
    }

    public object? Content
    {
        get => presenter.Content;
        set => presenter.Content = value;
    }

    public void Show() => IsOpen = true;

    public void Hide() => IsOpen = false;
}

public class ListViewItem : System.Windows.Controls.ListViewItem
{
}

internal static class Placeholder
{
    /// <summary>
    /// Paints the placeholder as the box's background while the box is empty.
    /// </summary>
    public static void Show(Control box, string? text, bool empty)
    {
        if (!empty || string.IsNullOrEmpty(text))
        {
            box.ClearValue(Control.BackgroundProperty);
            return;
        }

        box.Background = new VisualBrush(new TextBlock { Text = text, Foreground = Brushes.Gray, Margin = new Thickness(3, 0, 0, 0) })
        {
            Stretch = Stretch.None,
            AlignmentX = AlignmentX.Left,
            AlignmentY = AlignmentY.Center
        };
    }
}
