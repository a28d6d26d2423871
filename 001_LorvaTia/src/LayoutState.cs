/*
 * Mutable holder for layout data: a host window, integer pixel bounds from System.Drawing, five
 * flags, a scale, an anchor element and an element list. Each property reads or writes its field
 * directly, with no checks and no change notification.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows;

public class LayoutState {
  private Window hostWindow;
  private Rectangle bounds = new Rectangle(0, 0, 0, 0);
  /// <summary>
  /// Visible, locked and collapsible start true, while pinned and selected start false.
  /// </summary>
  private bool isVisible = true;
  private bool isPinned;
  private bool isLocked = true;
  private bool isCollapsible = true;
  private bool isSelected;
  /// <summary>
  /// Scale starts at 0 and Elements at null until a caller assigns them.
  /// </summary>
  private double scale;
  private FrameworkElement anchor;
  private List<FrameworkElement> elements;

  public Window HostWindow {
    get { return hostWindow; }
    set { hostWindow = value; }
  }

  public Rectangle Bounds {
    get { return bounds; }
    set { bounds = value; }
  }

  public bool IsVisible {
    get { return isVisible; }
    set { isVisible = value; }
  }

  public bool IsPinned {
    get { return isPinned; }
    set { isPinned = value; }
  }

  public bool IsLocked {
    get { return isLocked; }
    set { isLocked = value; }
  }

  public bool IsCollapsible {
    get { return isCollapsible; }
    set { isCollapsible = value; }
  }

  public bool IsSelected {
    get { return isSelected; }
    set { isSelected = value; }
  }

  public double Scale {
    get { return scale; }
    set { scale = value; }
  }

  public FrameworkElement Anchor {
    get { return anchor; }
    set { anchor = value; }
  }

  public List<FrameworkElement> Elements {
    get { return elements; }
    set { elements = value; }
  }
}
