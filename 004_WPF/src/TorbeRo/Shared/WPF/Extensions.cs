/*
 * Static WPF helpers. Seven attached properties carry image and value settings on any UIElement.
 * All are registered with type object, so their getters return object and callers must cast.
 * Another attached property turns Shift plus the mouse wheel into horizontal scrolling inside a
 * Panel. Two further helpers lift an element above its Panel siblings and open a button's context
 * menu.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using System.Linq;
using System.Windows.Input;

namespace TorbeRo.Shared.WPF
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class Extensions
    {
        #region Drawing Properties

        /// <summary>
        /// Defaults to null; the typed setters store their argument as is.
        /// </summary>
        public static readonly DependencyProperty LeftImageProperty = DependencyProperty.RegisterAttached("LeftImage", typeof(object), typeof(Extensions), new PropertyMetadata(null));

        public static void SetLeftImage(UIElement element, object value)
        {
            element.SetValue(LeftImageProperty, value);
        }

        public static object GetLeftImage(UIElement element)
        {
            return element.GetValue(LeftImageProperty);
        }

        public static readonly DependencyProperty ImageMarginProperty = DependencyProperty.RegisterAttached("ImageMargin", typeof(object), typeof(Extensions), new PropertyMetadata(new Thickness(0)));

        public static void SetImageMargin(UIElement element, Thickness value)
        {
            element.SetValue(ImageMarginProperty, value);
        }

        public static object GetImageMargin(UIElement element)
        {
            return element.GetValue(ImageMarginProperty);
        }


        /// <summary>
        /// The default is a boxed 0.0, so an unset width reads back as the double 0 rather than
        /// null.
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.RegisterAttached("ImageWidth", typeof(object), typeof(Extensions), new PropertyMetadata(0.0));

        public static void SetImageWidth(UIElement element, double value)
        {
            element.SetValue(ImageWidthProperty, value);
        }

        public static object GetImageWidth(UIElement element)
        {
            return element.GetValue(ImageWidthProperty);
        }


        public static readonly DependencyProperty ImageBackgroundProperty = DependencyProperty.RegisterAttached("ImageBackground", typeof(object), typeof(Extensions), new PropertyMetadata(null));

        public static void SetImageBackground(UIElement element, Brush value)
        {
            element.SetValue(ImageBackgroundProperty, value);
        }

        public static object GetImageBackground(UIElement element)
        {
            return element.GetValue(ImageBackgroundProperty);
        }


        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.RegisterAttached("ImageHeight", typeof(object), typeof(Extensions), new PropertyMetadata(0.0));

        public static void SetImageHeight(UIElement element, double value)
        {
            element.SetValue(ImageHeightProperty, value);
        }

        public static object GetImageHeight(UIElement element)
        {
            return element.GetValue(ImageHeightProperty);
        }


        public static readonly DependencyProperty DoubleValueProperty = DependencyProperty.RegisterAttached("DoubleValue", typeof(object), typeof(Extensions), new PropertyMetadata(0.0));

        public static void SetDoubleValue(UIElement element, double value)
        {
            element.SetValue(DoubleValueProperty, value);
        }

        public static object GetDoubleValue(UIElement element)
        {
            return element.GetValue(DoubleValueProperty);
        }


        public static readonly DependencyProperty TextValueProperty = DependencyProperty.RegisterAttached("TextValue", typeof(object), typeof(Extensions), new PropertyMetadata(null));

        public static void SetTextValue(UIElement element, string value)
        {
            element.SetValue(TextValueProperty, value);
        }

        public static object GetTextValue(UIElement element)
        {
            return element.GetValue(TextValueProperty);
        }
        #endregion

        /// <summary>
        /// Runs on every change of the value and attaches a wheel handler without reading the new
        /// value.
        /// </summary>
        private static void HorizontalScrollOnShiftWheelChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var panel = dependencyObject as System.Windows.Controls.Panel;
            if (panel == null)
            {
                return;
            }

            panel.PreviewMouseWheel += delegate(object sender, MouseWheelEventArgs e)
            {
                // Searches only the panel's direct children and uses the first ScrollViewer found.
                // A viewer nested deeper is not found, and the wheel then behaves normally.
                var scrollViewer = panel.Children.OfType<ScrollViewer>().FirstOrDefault();
                if (scrollViewer == null)
                {
                    return;
                }

                // This is an equality test: Shift alone qualifies, but Ctrl+Shift does not.
                if (System.Windows.Input.Keyboard.Modifiers != System.Windows.Input.ModifierKeys.Shift)
                {
                    return;
                }

                // A negative Delta, as when the wheel is turned toward the user, scrolls one line
                // right; zero or a positive Delta scrolls one line left.
                if (e.Delta < 0)
                {
                    scrollViewer.LineRight();
                }
                else
                {
                    scrollViewer.LineLeft();
                }

                // Marking the preview event handled keeps the ScrollViewer from also scrolling
                // vertically.
                e.Handled = true;
            };
        }

        public static readonly DependencyProperty HorizontalScrollOnShiftWheelProperty = DependencyProperty.RegisterAttached("HorizontalScrollOnShiftWheel", typeof(object), typeof(Extensions), new PropertyMetadata(false, HorizontalScrollOnShiftWheelChangedCallback));

        public static void SetHorizontalScrollOnShiftWheel(UIElement element, bool value)
        {
            element.SetValue(HorizontalScrollOnShiftWheelProperty, value);
        }

        public static object GetHorizontalScrollOnShiftWheel(UIElement element)
        {
            return element.GetValue(HorizontalScrollOnShiftWheelProperty);
        }


        /// <summary>
        /// Takes the highest ZIndex among the other children of the parent Panel, with 0 as the
        /// floor, and sets the element one above it. Siblings at 0, 3 and 2 give 4; siblings at -5
        /// and -2 give 1. Because the element skips itself, calling this again leaves its value
        /// unchanged. An element whose parent is not a Panel is ignored.
        /// </summary>
        public static void BringToFront(FrameworkElement element)
        {
            var panel = element.Parent as Panel;
            if (panel == null)
            {
                return;
            }

            int currentMaxZIndex = 0;
            foreach (UIElement panelChild in panel.Children.OfType<UIElement>())
            {
                if (panelChild == element)
                {
                    continue;
                }

                currentMaxZIndex = Math.Max(Panel.GetZIndex(panelChild), currentMaxZIndex);
            }

            Panel.SetZIndex(element, currentMaxZIndex + 1);
        }

        /// <summary>
        /// Takes object so an event sender can be passed directly. Anything other than a Button
        /// that has a ContextMenu is ignored.
        /// </summary>
        public static void OpenButtonContextMenu(object buttonAsObject, PlacementMode placementMode = PlacementMode.Bottom)
        {
            var button = buttonAsObject as Button;
            if (button == null)
            {
                return;
            }

            if (button.ContextMenu == null)
            {
                return;
            }
            button.ContextMenu.IsEnabled = true;
            // PlacementTarget and Placement are set before IsOpen so the menu opens against the
            // button rather than at the mouse position.
            button.ContextMenu.PlacementTarget = button;
            button.ContextMenu.Placement = placementMode;
            button.ContextMenu.IsOpen = true;
        }

    }
}
