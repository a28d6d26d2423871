/*
 * Markup extension that supplies a constant to a dependency property, with an optional substitute
 * while the designer is running. It converts the value to the property's type when needed.
 */
namespace TorbeRo.Shared.WPF {
  using System;
  using System.Windows;
  using System.Windows.Markup;
  using System.ComponentModel;

  [System.Reflection.Obfuscation(Exclude = true)]
  public class ValueExtension : MarkupExtension {

    object m_designValue = DependencyProperty.UnsetValue;
    public object DesignValue {
      get {
        return m_designValue;
      }
      set {
        m_designValue = value;
      }
    }

    object m_value = DependencyProperty.UnsetValue;

    [ConstructorArgument("value")]
    public object Value {
      get {
        return m_value;
      }
      set {
        m_value = value;
      }
    }

    public ValueExtension() { }
    public ValueExtension(object value) {
      Value = value;
    }

    public override object ProvideValue(IServiceProvider serviceProvider) {
      var target = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
      var targetProperty = target.TargetProperty as DependencyProperty;
      var targetObject = target.TargetObject as DependencyObject;

      // Without a dependency object and property, as inside a template or style, the extension
      // returns itself so the lookup happens again on the real target.
      if (targetObject == null || targetProperty == null) {
        return this;
      }

      // DesignValue replaces Value only in design mode and only when it has been set.
      var objectValue = DesignerProperties.GetIsInDesignMode(targetObject) && DesignValue != DependencyProperty.UnsetValue ? DesignValue : Value;

      if (objectValue == DependencyProperty.UnsetValue || objectValue == null) {
        return objectValue;
      }

      if (objectValue is MarkupExtension) {
        return ((MarkupExtension)objectValue).ProvideValue(serviceProvider);
      }

      if (targetProperty.PropertyType.IsInstanceOfType(objectValue)) {
        return objectValue;
      }

      // Otherwise the type's TypeConverter converts it, for example the string "0.5" into a double
      // for Opacity.
      return TypeDescriptor.GetConverter(targetProperty.PropertyType).ConvertFrom(objectValue);
    }
  }
}
