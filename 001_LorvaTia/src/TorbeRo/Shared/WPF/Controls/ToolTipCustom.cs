/*
 * A ToolTip that adjusts its own horizontal offset each time it opens. If the offset is negative
 * and the tooltip would sit left of its target's left edge, it flips the offset to positive.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace TorbeRo.Shared.WPF.Controls
{
    [Obfuscation(Feature = "renaming")]
    public class ToolTipCustom : ToolTip
    {
        protected override void OnToolTipOpening(ToolTipEventArgs e)
        {
            base.OnToolTipOpening(e);
            FixedLocation();
        }

        private void FixedLocation()
        {
            var placementTarget = PlacementTarget as FrameworkElement;
            // An unloaded target or tooltip skips the screen conversions and leaves the offset
            // unchanged.
            if (placementTarget != null && placementTarget.IsLoaded)
            {
                var absolutePoint = placementTarget.PointToScreen(new Point(0, 0));

                if (IsLoaded)
                {
                    var absolutePointOfThis = PointToScreen(new Point(0, 0));
                    // Example: tooltip left at screen X 90 with offset -20 gives 110; if the
                    // target's left is 120, then 110 < 120 and the offset becomes 20.
                    double possibeValue = absolutePointOfThis.X - HorizontalOffset;
                    if (possibeValue < absolutePoint.X && HorizontalOffset < 0)
                    {
                        HorizontalOffset *= -1;
                    }
                }
            }
        }
    }
}
