/*
 * A Freezable carrying one DataContext dependency property. Held as a resource, it can receive an
 * inherited data context and bindings, which elements outside the visual tree can then reach.
 */
namespace TorbeRo.Shared.WPF {
  using System.Windows;

  [System.Reflection.Obfuscation(Exclude = true)]
  public class BindingProxyExtension : Freezable {
    protected override Freezable CreateInstanceCore() {
      return new BindingProxyExtension();
    }

    public object DataContext {
      get { return GetValue(DataContextProperty); }
      set { SetValue(DataContextProperty, value); }
    }

    public static readonly DependencyProperty DataContextProperty =
      DependencyProperty.Register(
        "DataContext",
        typeof(object),
        typeof(BindingProxyExtension),
        new UIPropertyMetadata(null)
      );
  }
}
