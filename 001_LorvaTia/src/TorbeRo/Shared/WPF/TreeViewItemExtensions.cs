/*
 * Computes a TreeViewItem's nesting depth from the visual tree and turns it into a left
 * indentation margin.
 */
namespace TorbeRo.Shared.WPF {
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Data;
  using System.Windows.Media;

  [System.Reflection.Obfuscation(Exclude = true)]
  public static class TreeViewItemExtensions {
    public static int GetDepth(this TreeViewItem item) {
      TreeViewItem parent;
      // The loop returns on its first pass, acting as an if: each TreeViewItem ancestor adds one,
      // so a top-level item is 0 and its grandchild 2.
      while ((parent = GetParent(item)) != null) {
        return GetDepth(parent) + 1;
      }

      return 0;
    }

    private static TreeViewItem GetParent(TreeViewItem item) {
      var parent = VisualTreeHelper.GetParent(item);
      // Walking stops at the first TreeViewItem or TreeView; a TreeView becomes null through the
      // as cast, which ends the recursion.
      while (parent != null && !(parent is TreeViewItem || parent is TreeView)) {
        parent = VisualTreeHelper.GetParent(parent);
      }

      return parent as TreeViewItem;
    }
  }

  [System.Reflection.Obfuscation(Exclude = true)]
  public class LeftMarginMultiplierConverter : IValueConverter {
    public double Length { get; set; }

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
      var item = value as TreeViewItem;
      if (item == null) {
        return new Thickness(0);
      }
      // With Length 19, an item at depth 2 gets a left margin of 38; values that are not
      // TreeViewItems get zero.
      return new Thickness(Length * item.GetDepth(), 0, 0, 0);
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
      throw new NotImplementedException();
    }
  }
}
