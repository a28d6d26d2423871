/*
 * Attached bool IsFocused that calls Focus on the element when the value becomes true, so a
 * binding can move keyboard focus.
 */
namespace TorbeRo.Shared.WPF {
  using System.Windows;

  [System.Reflection.Obfuscation(Exclude = true)]
  public static class FocusExtension {
    public static bool GetIsFocused(DependencyObject obj) {
      return (bool)obj.GetValue(IsFocusedProperty);
    }

    public static void SetIsFocused(DependencyObject obj, bool value) {
      obj.SetValue(IsFocusedProperty, value);
    }

    public static readonly DependencyProperty IsFocusedProperty =
      DependencyProperty.RegisterAttached(
        "IsFocused",
        typeof(bool),
        typeof(FocusExtension),
        new UIPropertyMetadata(false, new PropertyChangedCallback(OnIsFocusedPropertyChanged))
    );

    private static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      var element = (UIElement)d;
      // The callback runs only on change, so focus is requested again only after the value has
      // gone back to false. Setting false leaves focus where it is.
      if ((bool)e.NewValue) {
        element.Focus();
      }
    }
  }
}
