/*
 * Attached properties for image, value and text decoration of controls, plus helpers for
 * shift-wheel horizontal scrolling, z-order and opening a button's context menu. Every attached
 * property is registered as object, so its typed setter documents intent but XAML or SetValue can
 * store any value, and each getter returns object. Only HorizontalScrollOnShiftWheel has a change
 * callback, which hooks a static wheel handler onto panels.
 */
namespace TorbeRo.Shared.WPF {
  using System;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  using System.Windows.Input;
  using System.Windows.Media.Animation;

  [System.Reflection.Obfuscation(Exclude = true)]
  public static class Extensions {
    /// <summary>
    /// Default null, so templates reading LeftImage see no image until one is set.
    /// </summary>
    public static readonly DependencyProperty LeftImageProperty =
      DependencyProperty.RegisterAttached(
        "LeftImage",
        typeof(object),
        typeof(Extensions),
        new PropertyMetadata(null)
      );

    public static void SetLeftImage(UIElement element, object value) {
      element.SetValue(LeftImageProperty, value);
    }

    public static object GetLeftImage(UIElement element) {
      return element.GetValue(LeftImageProperty);
    }

    /// <summary>
    /// Default is an all-zero Thickness, used by every element that never sets the margin.
    /// </summary>
    public static readonly DependencyProperty ImageMarginProperty =
      DependencyProperty.RegisterAttached(
        "ImageMargin",
        typeof(object),
        typeof(Extensions),
        new PropertyMetadata(new Thickness())
      );

    public static void SetImageMargin(UIElement element, Thickness value) {
      element.SetValue(ImageMarginProperty, value);
    }

    public static object GetImageMargin(UIElement element) {
      return element.GetValue(ImageMarginProperty);
    }

    /// <summary>
    /// Default is the boxed double 0.0, matching the double the setter stores.
    /// </summary>
    public static readonly DependencyProperty ImageWidthProperty =
      DependencyProperty.RegisterAttached(
        "ImageWidth",
        typeof(object),
        typeof(Extensions),
        new PropertyMetadata(0.0)
      );

    public static void SetImageWidth(UIElement element, double value) {
      element.SetValue(ImageWidthProperty, value);
    }

    public static object GetImageWidth(UIElement element) {
      return element.GetValue(ImageWidthProperty);
    }

    public static readonly DependencyProperty ImageBackgroundProperty =
      DependencyProperty.RegisterAttached(
        "ImageBackground",
        typeof(object),
        typeof(Extensions),
        new PropertyMetadata(null)
      );

    public static void SetImageBackground(UIElement element, Brush value) {
      element.SetValue(ImageBackgroundProperty, value);
    }

    public static object GetImageBackground(UIElement element) {
      return element.GetValue(ImageBackgroundProperty);
    }

    public static readonly DependencyProperty ImageHeightProperty =
      DependencyProperty.RegisterAttached(
        "ImageHeight",
        typeof(object),
        typeof(Extensions),
        new PropertyMetadata(0.0)
      );

    public static void SetImageHeight(UIElement element, double value) {
      element.SetValue(ImageHeightProperty, value);
    }

    public static object GetImageHeight(UIElement element) {
      return element.GetValue(ImageHeightProperty);
    }

    public static readonly DependencyProperty DoubleValueProperty =
      DependencyProperty.RegisterAttached(
        "DoubleValue",
        typeof(object),
        typeof(Extensions),
        new PropertyMetadata(0.0)
      );

    public static void SetDoubleValue(UIElement element, double value) {
      element.SetValue(DoubleValueProperty, value);
    }

    public static object GetDoubleValue(UIElement element) {
      return element.GetValue(DoubleValueProperty);
    }

    public static readonly DependencyProperty TextValueProperty =
      DependencyProperty.RegisterAttached(
        "TextValue",
        typeof(object),
        typeof(Extensions),
        new PropertyMetadata(null)
      );

    public static void SetTextValue(UIElement element, string value) {
      element.SetValue(TextValueProperty, value);
    }

    public static object GetTextValue(UIElement element) {
      return element.GetValue(TextValueProperty);
    }

    /// <summary>
    /// Default false; each change, including one made through a style, runs the callback that
    /// attaches or detaches the wheel handler.
    /// </summary>
    public static readonly DependencyProperty HorizontalScrollOnShiftWheelProperty =
      DependencyProperty.RegisterAttached(
        "HorizontalScrollOnShiftWheel",
        typeof(object),
        typeof(Extensions),
        new PropertyMetadata(false, HorizontalScrollOnShiftWheelChangedCallback)
      );

    private static void HorizontalScrollOnShiftWheelChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs) {
      // Non-panel targets are ignored, since the handler looks for a ScrollViewer among Panel
      // children.
      Panel vPanel = dependencyObject as Panel;
      if (vPanel == null) {
        return;
      }

      // PreviewMouseWheel tunnels, so the panel sees the wheel before the ScrollViewer can scroll
      // vertically. The handler is hooked once while the value is true and unhooked on false.
      vPanel.PreviewMouseWheel -= ScrollOnShiftWheel;
      // true.Equals matches only a boxed true, so false, null or any non-bool value leaves the
      // handler detached.
      if (true.Equals(dependencyPropertyChangedEventArgs.NewValue)) {
        vPanel.PreviewMouseWheel += ScrollOnShiftWheel;
      }
    }

    private static void ScrollOnShiftWheel(object s, MouseWheelEventArgs e) {
        var vPanel = (Panel)s;
        // Only direct ScrollViewer children are searched, and the first one found is scrolled.
        var scrollViewer = vPanel.Children.OfType<System.Windows.Controls.ScrollViewer>().FirstOrDefault();
        if (scrollViewer == null) {
          return;
        }
        // Modifiers must equal Shift exactly, so Ctrl+Shift or Alt+Shift wheel events pass through
        // to normal handling.
        if (Keyboard.Modifiers != ModifierKeys.Shift) {
          return;
        }
        // Negative Delta means the wheel rolled toward the user, which scrolls right by one line;
        // zero or positive scrolls left.
        if (e.Delta < 0)
          scrollViewer.LineRight();
        else
          scrollViewer.LineLeft();
        // Marking the event handled stops the ScrollViewer from also scrolling vertically.
        e.Handled = true;
    }

    public static void SetHorizontalScrollOnShiftWheel(UIElement element, bool value) {
      element.SetValue(HorizontalScrollOnShiftWheelProperty, value);
    }

    public static object GetHorizontalScrollOnShiftWheel(UIElement element) {
      return element.GetValue(HorizontalScrollOnShiftWheelProperty);
    }

    /// <summary>
    /// Places the element above its siblings by giving it one more than their highest ZIndex; an
    /// element without a Panel parent is left unchanged.
    /// </summary>
    public static void BringToFront(FrameworkElement element) {
      var parent = element.Parent as Panel;
      if (parent == null) {
        return;
      }
      // Starting at 0 keeps the result at least 1: siblings at -3 and 2 give 3, and no siblings
      // give 1. Bringing different elements forward in turn keeps raising the values.
      var foundMaxZIndex = 0;
      foreach (var child in parent.Children.OfType<UIElement>()) {
        if (child == element) {
          continue;
        }
        foundMaxZIndex = Math.Max(Panel.GetZIndex(child), foundMaxZIndex);
      }
      Panel.SetZIndex(element, foundMaxZIndex + 1);
    }

    /// <summary>
    /// Extension on object so a Click handler can pass its sender directly; anything other than a
    /// Button with a ContextMenu is ignored.
    /// </summary>
    public static void OpenButtonContextMenu(
            this object buttonAsObject,
      System.Windows.Controls.Primitives.PlacementMode placementMode =
        System.Windows.Controls.Primitives.PlacementMode.Bottom
    ) {
      if (!(buttonAsObject is System.Windows.Controls.Button button)) {
        return;
      }

      if (button.ContextMenu == null) {
        return;
      }

      button.ContextMenu.IsEnabled = true;
      // Setting PlacementTarget to the button positions the menu relative to it, with
      // placementMode choosing the side, Bottom by default.
      button.ContextMenu.PlacementTarget = button;
      button.ContextMenu.Placement = placementMode;
      button.ContextMenu.IsOpen = true;
    }
  }
}
