/*
 * Drives the slide-out animation that collapses a window-hosted container to a thin edge strip and
 * expands it back. The constructor hooks the window's SizeChanged, MouseLeave and PreviewMouseDown
 * events. Mouse-leave and the public setters route requests into ChangeState, which filters them
 * by the enabled, collapse-on-leave and placement settings and by any running animation. It then
 * builds a Storyboard that animates width or height, or a translate offset for Left and Top. The
 * storyboard's Completed handler calls Complete, which records the new state, starts a short busy
 * window and schedules a request that was queued while the animation ran.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using LorvaTia.Shared.WPF.Controls;
using System.Collections.Generic;
using System.Windows.Input;
using System;
using System.Windows.Controls.Primitives;
using PlacementHost = DockHost;

/// <summary>
/// LOGIC for AutoHide containers
/// </summary>
public class SlideOutPanelController
{
    #region Fields
    /// <summary>
    /// Only stored and returned by GetPrimaryPlacement and SetPrimaryPlacement.
    /// </summary>
    private PlacementMode Placement = PlacementMode.Center;
    /// <summary>
    /// Side the container collapses toward. Center makes ChangeState refuse every request, and
    /// RestorePlacement can reset it to Center.
    /// </summary>
    private PlacementMode HoveringPlacement = PlacementMode.Center;


    /// <summary>
    /// Storyboard for the current state change; ChangeState replaces it with a new one on each
    /// animation.
    /// </summary>
    private Storyboard StB = new Storyboard();

    /// <summary>
    /// Duration in seconds of each width, height or offset animation.
    /// </summary>
    private const double TriggerPropertyDelay = 0.5;

    /// <summary>
    /// Seconds used both for the grace period after a mouse-down and for the busy window after an
    /// animation completes.
    /// </summary>
    private const double TriggerStateMouseInDelaySec = 0.3;


    /// <summary>
    /// Time until which the controller still counts as busy.
    /// </summary>
    private DateTime DelayedOutFlag = DateTime.MinValue;

    /// <summary>
    /// Last MouseIn
    /// </summary>
    private DateTime LastMouseIn = DateTime.MinValue;

    /// <summary>
    /// Gets or sets the line animation ease.
    /// </summary>
    /// <value>
    /// The line animation ease.
    /// </value>
    private EasingFunctionBase LineAnimationEase = new PowerEase();

    /// <summary>
    /// Set by ForceCollapse and never cleared in this class.
    /// </summary>
    private bool isExplicitlyClosed;

    /// <summary>
    /// While true, ChangeState refuses every request, so the container keeps its current state.
    /// </summary>
    private bool isEnabled;

    /// <summary>
    /// While true, ChangeState ignores collapse requests but still allows expand requests.
    /// </summary>
    private bool collapseOnLeave;

    /// <summary>
    /// True once a collapse animation has completed. Only Complete changes it, so during an
    /// animation it still holds the state from before the animation.
    /// </summary>
    private bool isHidden;

    /// <summary>
    /// Set just before a storyboard begins and cleared in Complete.
    /// </summary>
    private bool isAnimationActive;

    /// <summary>
    /// Collapsed extent in pixels that GetExtent returns for every placement.
    /// </summary>
    private double StateAnimationAmount;

    /// <summary>
    /// Window width captured when a horizontal collapse starts, so the later expand can animate
    /// back to it.
    /// </summary>
    private double StoredActualWidth;

    /// <summary>
    /// Window height captured when a vertical collapse starts, for the matching expand.
    /// </summary>
    private double StoredActualHeight;

    /// <summary>
    /// Switched to Absolute before every animation and back to HoveringPlacement after a collapse
    /// completes.
    /// </summary>
    private PlacementHost placementHost;

    /// <summary>
    /// Element whose Width, Height and RenderTransform are animated; its first child is realigned
    /// when it is a Panel.
    /// </summary>
    private FrameworkElement MainContainer;

    /// <summary>
    /// Optional element that is shown before expanding from Left or Top and hidden after collapsing
    /// there.
    /// </summary>
    private FrameworkElement animateWidth;

    /// <summary>
    /// The first four entries of frameElements, taken by position.
    /// </summary>
    private FrameworkElement firstFrameElement;

    private FrameworkElement secondFrameElement;

    private FrameworkElement thirdFrameElement;

    private FrameworkElement fourthFrameElement;
    #endregion

    /// <summary>
    /// root must be non-null and frameElements, when given, must hold at least four entries. A
    /// shorter list makes the List indexer throw ArgumentOutOfRangeException.
    /// </summary>
    public SlideOutPanelController(PlacementHost host, Window root, FrameworkElement mainContainer, List<FrameworkElement> frameElements, double stateAnimationAmount = 20d)
    {
        // A null container returns before any field is set or any event is subscribed.
        if (mainContainer == null)
            return;

        placementHost = host;
        StateAnimationAmount = stateAnimationAmount;
        MainContainer = mainContainer;
        FrameElements = frameElements;

        if (FrameElements != null)
        {
            firstFrameElement = FrameElements[0];
            secondFrameElement = FrameElements[1];
            thirdFrameElement = FrameElements[2];
            fourthFrameElement = FrameElements[3];
        }

        // A size change may switch a Top placement to Center through RestorePlacement.
        root.SizeChanged += RestorePlacement;
        _root = root;
        _root.MouseLeave += OnWindowMouseLeave;
        // A mouse-down opens a short grace period in which OnWindowMouseLeave ignores the leave.
        _root.PreviewMouseDown += OnHoverDelayStart;
        // May stay null when the looked-up name is missing or the element is not a
        // FrameworkElement; every use checks for null.
        animateWidth = MainContainer.FindName(Localization.ActivationMessages.AnimatedElementName()) as FrameworkElement;
    }

    #region Properties
    /// <summary>
    /// Gets a value indicating whether [is animation active].
    /// </summary>
    /// <returns>
    /// 	<c>true</c> if [is animation active]; otherwise, <c>false</c>.
    /// </returns>
    public bool IsBusy()
    {
        // Busy while a storyboard runs and for 0.3 s after Complete, because Complete sets
        // DelayedOutFlag to now plus TriggerStateMouseInDelaySec.
        return isAnimationActive || DateTime.Now < DelayedOutFlag;
    }

    public bool IsExplicitlyClosed()
    {
        return isExplicitlyClosed;
    }

    public bool IsEnabled()
    {
        return isEnabled;
    }

    public void SetEnabled(bool value)
    {
        isEnabled = value;
    }

    public bool IsCollapseOnLeave()
    {
        return collapseOnLeave;
    }

    public void SetCollapseOnLeave(bool value)
    {
        collapseOnLeave = value;

        // KeepWindowClose stores the flag but suppresses the immediate state change.
        if (IsKeepCloseRequested())
            return;

        // The new value is applied at once: true requests an expand and false requests a collapse.
        // ChangeState then applies its usual guards.
        ChangeState(!collapseOnLeave);
    }

    /// <summary>
    /// Gets a value indicating whether this instance is collapsed.
    /// </summary>
    /// <returns>
    /// 	<c>true</c> if this instance is collapsed; otherwise, <c>false</c>.
    /// </returns>
    public bool IsCollapsed()
    {
        return isHidden;
    }

    public PlacementMode GetPrimaryPlacement()
    {
        return Placement;
    }

    public void SetPrimaryPlacement(PlacementMode value)
    {
        Placement = value;
    }

    public PlacementMode GetCurrentPlacement()
    {
        return HoveringPlacement;
    }

    public void SetCurrentPlacement(PlacementMode value)
    {
        HoveringPlacement = value;
    }

    /// <summary>
    /// Gets the collapsed extent.
    /// </summary>
    /// <param name="mode">The placement.</param>
    public double GetExtent(PlacementMode mode)
    {
        double s = StateAnimationAmount;

        if (double.IsInfinity(s) || double.IsNaN(s))
            return StateAnimationAmount;

        return s;
    }

    /// <summary>
    /// The list passed to the constructor; may be null.
    /// </summary>
    private List<FrameworkElement> FrameElements { get; set; }

    /// <summary>
    /// False unless the root window is an AutoExpandPanel.
    /// </summary>
    public bool IsKeepOpenRequested()
    {
        var container = this._root as AutoExpandPanel;
        if(container==null)
            return false;
        return container.KeepWindowOpen;
    }


    public bool IsKeepCloseRequested()
    {
        var container = this._root as AutoExpandPanel;
        if(container==null)
            return false;
        return container.KeepWindowClose;
    }


    /// <summary>
    /// Sets the keep window collapsed.
    /// </summary>
    public void SetKeepWindowClose(bool value)
    {
        // Does nothing when the root window is not an AutoExpandPanel.
        var container = this._root as AutoExpandPanel;
        if(container==null)
            return;
        container.KeepWindowClose = value;
    }

    /// <summary>
    /// Keep alive.
    /// </summary>
    public void OnHoverDelayStart(object sender, MouseEventArgs e)
    {
        // Stores a deadline rather than a past time, for example a click at 10.0 s gives 10.3 s.
        LastMouseIn = DateTime.Now.AddSeconds(TriggerStateMouseInDelaySec);
    }

    public void ForceCollapse()
    {
        // Set before the KeepWindowClose check, so it is recorded even when no collapse follows.
        isExplicitlyClosed = true;

        if (IsKeepCloseRequested())
            return;

        ChangeState(true);
    }

    /// <summary>
    /// Called when the mouse leaves the window.
    /// </summary>
    public void OnWindowMouseLeave(object sender, MouseEventArgs e)
    {
        // Example: a mouse-down at 10.0 s followed by a leave at 10.2 s is ignored while disabled
        // and a side is set. A leave at 10.4 s passes this check.
        if (DateTime.Now < LastMouseIn && !IsEnabled() && HoveringPlacement != PlacementMode.Center)
            return;

        // KeepWindowOpen keeps the container open when the mouse leaves.
        if (!IsEnabled() && HoveringPlacement != PlacementMode.Center && IsKeepOpenRequested())
            return;

        ChangeState(true);
    }

    /// <summary>
    /// Changes the state.
    /// </summary>
    /// <param name="collapse">if set to <c>true</c> [collapse].</param>
    private bool ChangeState(bool collapse = false)
    {
        if (IsEnabled())
            return false;

        // Blocks collapse requests only; an expand still proceeds.
        if(collapse && IsCollapseOnLeave())
            return false;

        var mode = HoveringPlacement;

        if (mode == PlacementMode.Center)
            return false;

        // While an animation runs, a request that reverses its direction is queued rather than
        // run. isHidden still shows the state before the animation, so collapse == isHidden means
        // the request is opposite to the animation. Complete then replays the queued request after
        // a one-second delay.
        if (isAnimationActive)
        {
            // No request is queued while the storyboard cannot be changed or while a delay task
            // from an earlier queue is still pending.
            if (StB == null || StB.IsFrozen || StB.IsSealed)
                return false;
            if (HideAsyncAction != null && !HideAsyncAction.IsCompleted)
                return false;
            if (ShowAsyncAction != null && !ShowAsyncAction.IsCompleted)
                return false;

            if (collapse == isHidden)
            {
                isHiddenToExpand = !collapse;
                isShownToRoolup = collapse;
            }

            return false;
        }

        // A request for the state already reached is ignored.
        if (collapse && isHidden)
            return false;

        if (!collapse && !isHidden)
            return false;

        // A fresh animation replaces any queued request.
        isHiddenToExpand = false;
        isShownToRoolup = false;

        // Reset animation start states
        EnableExpandTrigger(false);

        // The host stays Absolute after an expand, because UpdateSizes restores HoveringPlacement
        // only after a collapse.
        placementHost.ExpandToPlacement(PlacementMode.Absolute);

        // Collapsing starts slowly and speeds up; expanding starts fast and slows down.
        LineAnimationEase.EasingMode = collapse ? EasingMode.EaseIn : EasingMode.EaseOut;

        switch (mode)
        {
            // Collapse direction - horizontal
            case PlacementMode.Right:
            case PlacementMode.Left:
                isAnimationActive = true;

                double width1f;
                double width2f;

                // Collapsing runs from the current window width to the extent, for example 300 to
                // 20. Expanding runs from 20 back to the stored 300.
                if (!isHidden)
                {
                    this.StoredActualWidth = _root.ActualWidth;
                    width1f = StoredActualWidth;
                    width2f = GetExtent(mode);
                }
                else
                {
                    width1f =  GetExtent(mode);
                    width2f = StoredActualWidth;

                    // The element must be visible before the left expand so it can be seen while
                    // the container grows.
                    if (mode == PlacementMode.Left && animateWidth != null)
                    {
                        animateWidth.Visibility = Visibility.Visible;
                    }
                }

                // Each change gets a new storyboard, so its Completed handler is attached only
                // once.
                this.StB = new Storyboard();

                // Add horizontal collapse animation to storyboard

                TimeSpan duration1 = TimeSpan.Zero;

                var animationWidth = new DoubleAnimation
                {
                    From = width1f,
                    To = width2f,
                    Duration = TimeSpan.FromSeconds(TriggerPropertyDelay),
                    BeginTime = duration1
                };
                animationWidth.EasingFunction = this.LineAnimationEase;

                Storyboard.SetTargetProperty(animationWidth, new PropertyPath(FrameworkElement.WidthProperty));
                Storyboard.SetTarget(animationWidth, this.MainContainer);


                // Captured by the Completed handler, which pins the final offset after the
                // animation.
                double targetCanvasLocation = 0.0;

                // for left we also need to change position
                if (mode == PlacementMode.Left)
                {
                    // We we are hiding, we shrink. 
                    // Otherwise we need to grow
                    
                    // Get the initial location
                    var offsetMatrix = MainContainer.RenderTransform.Value;

                    // The animation starts from the offset the previous change left in the render
                    // transform.
                    double offset = offsetMatrix.OffsetX;

                    //  Enlarge back
                    if (!isHidden)
                    {
                        // Collapsing from the left shifts the container right by its width minus
                        // the extent, for example 300 − 20 = 280. The fresh TranslateTransform
                        // gives the TranslateTransform.X property path a target.
                        targetCanvasLocation = (this.MainContainer.ActualWidth - GetExtent(mode));
                        this.MainContainer.RenderTransform = new TranslateTransform(0, 0);
                    }
                    // Shrink
                    else
                    {
                        targetCanvasLocation = 0.0;
                    }

                    // Prepare animation
                    var animationLeft = new DoubleAnimation
                    {
                        From = offset,
                        To = targetCanvasLocation,
                        Duration = TimeSpan.FromSeconds(TriggerPropertyDelay),
                    };
                    animationLeft.EasingFunction = this.LineAnimationEase;

                    Storyboard.SetTargetProperty(animationLeft, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)"));
                    Storyboard.SetTarget(animationLeft, this.MainContainer);

                    // Add Animation     
                    this.StB.Children = new TimelineCollection
                                    {
                                        animationLeft
                                    };
                }
                else
                {
                    this.StB.Children.Add(animationWidth);
                }


                // isHidden still holds the state from before the animation, so Complete(!isHidden)
                // records the reached state. For Left, the final offset is also set as a plain
                // transform.
                this.StB.Completed += (sender, e) =>
                          {
                              if (mode == PlacementMode.Left)
                              {
                                  // We are finished animating, set position.

                                  this.MainContainer.RenderTransform = new TranslateTransform(targetCanvasLocation, 0);

                                  // After a collapse from the left, the extra element is hidden
                                  // again.
                                  if (!isHidden && animateWidth != null)
                                  {
                                      animateWidth.Visibility = Visibility.Hidden;
                                  }
                              }
                              Complete(!isHidden);
                          };

                 // Start storyboard
                this.StB.Begin();
            break;

            // Collapse direction - vertical
            case PlacementMode.Bottom:
            case PlacementMode.Top:

                isAnimationActive = true;

                double height1f;
                double height2f;
                // Vertical counterpart of the width logic: collapsing runs from the window height
                // to the extent, and expanding runs back to the stored height.
                if (!isHidden)
                {
                    this.StoredActualHeight = _root.ActualHeight;
                    height1f = StoredActualHeight;
                    height2f = GetExtent(mode);
                }
                else
                {
                    height1f = GetExtent(mode);
                    height2f = StoredActualHeight;
                    if (mode == PlacementMode.Top && animateWidth != null)
                    {
                        animateWidth.Visibility = Visibility.Visible;
                    }
                }

                this.StB = new Storyboard();

                // Add vertical collapse animation to storyboard 
                var animationHeight = new DoubleAnimation
                {
                    From = height1f,
                    To = height2f,
                    Duration = TimeSpan.FromSeconds(TriggerPropertyDelay)
                };

                animationHeight.EasingFunction = this.LineAnimationEase;
                Storyboard.SetTargetProperty(animationHeight, new PropertyPath(FrameworkElement.HeightProperty));
                Storyboard.SetTarget(animationHeight, this.MainContainer);

                this.StB.Children.Add(animationHeight);

                double targetCanvasLocation1 = 0.0;
                
                // For top we must also change position
                if (mode == PlacementMode.Top)
                {
                    double offset = MainContainer.RenderTransform.Value.OffsetY;
                    
                    // Restore size
                    if (!isHidden)
                    {
                        // Collapsing from the top shifts the container down by its height minus
                        // the extent, for example 200 − 20 = 180.
                        targetCanvasLocation1 = (this.MainContainer.ActualHeight - GetExtent(mode));

                        this.MainContainer.RenderTransform = new TranslateTransform(0, 0);
                    }
                    // Shinkable size
                    else
                    {
                        targetCanvasLocation1 = 0;
                    }

                    // Prepare top animation
                    var animationTop = new DoubleAnimation
                    {
                        From = offset,
                        To = targetCanvasLocation1,
                        Duration = TimeSpan.FromSeconds(TriggerPropertyDelay)
                    };
                    animationTop.EasingFunction = this.LineAnimationEase;

                    Storyboard.SetTargetProperty(animationTop, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.Y)"));
                    Storyboard.SetTarget(animationTop, this.MainContainer);

                    // Add Animation     
                    this.StB.Children = new TimelineCollection
                                    {
                                        animationTop
                                    };
                }

                // As in the horizontal case, this pins the final Y offset and calls Complete with
                // the reached state.
                this.StB.Completed += (sender, e) =>
                          {
                              if (mode == PlacementMode.Top)
                              {
                                  // Animation complete set location                                      
                                  this.MainContainer.RenderTransform = new TranslateTransform(0, targetCanvasLocation1);
                                  if (!isHidden && animateWidth != null)
                                  {
                                      animateWidth.Visibility = Visibility.Hidden;
                                  }
                              }
                              Complete(!isHidden);
                          };
                 // Start storyboard
                this.StB.Begin();
            break;
             // Center has already been rejected before the switch.
             case PlacementMode.Center:
                break;
        }
        return true;
    }

    /// <summary>
    /// The root window must be an AutoExpandPanel; the cast result is used without a null check.
    /// value is true only when Complete runs after an expand.
    /// </summary>
    private void EnableExpandTrigger(bool value = false)
    {
        var frameworkElement = GetContentControl(MainContainer);

        var expander = this._root as AutoExpandPanel;

        expander.IsCollapsed = isHidden;
        
        if (frameworkElement != null)
        {
            switch (HoveringPlacement)
            {
                case PlacementMode.Right:
                    frameworkElement.HorizontalAlignment = HorizontalAlignment.Right;
                    break;
                case PlacementMode.Left:
                    frameworkElement.HorizontalAlignment = HorizontalAlignment.Left;
                    break;
                case PlacementMode.Bottom:
                    // After a bottom expand, the content is top-aligned. Passing null to
                    // BeginAnimation removes the animation on Window.Top and on Height, so their
                    // base values apply again.
                    if (value)
                    {
                        frameworkElement.VerticalAlignment = VerticalAlignment.Top;
                        _root.BeginAnimation(Window.TopProperty, null);
                        MainContainer.BeginAnimation(FrameworkElement.HeightProperty, null);
                    }
                    else
                    {
                        frameworkElement.VerticalAlignment = VerticalAlignment.Bottom;
                    }
                    break;
                case PlacementMode.Top:
                    frameworkElement.VerticalAlignment = VerticalAlignment.Top;
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the first child when the element is a Panel whose first child is a FrameworkElement,
    /// otherwise null.
    /// </summary>
    private FrameworkElement GetContentControl(FrameworkElement conglomerateObj)
    {
        var p = conglomerateObj as Panel;
        if (p != null && p.Children.Count > 0)
        {
            var r = (p.Children[0] as FrameworkElement);
            if (r != null)
            {
                return r;
            }
        }
        return null;
    }


    /// <summary>
    /// Completes the state change.
    /// </summary>
    /// <param name="collapse">if set to <c>true</c> the container is now collapsed.</param>
    private void Complete(bool collapse = false)
    {
        // Runs from a storyboard's Completed handler on the UI thread.
        isAnimationActive = false;

        isHidden = collapse;

        DelayedOutFlag = DateTime.Now.AddSeconds(TriggerStateMouseInDelaySec);

        // The scheduler is captured here so the continuations below run back on the UI thread.
        var uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();

        // A queued collapse waits one second on a pool thread, then ThreadRestore replays it on
        // the UI thread. A new wait starts only when no earlier one is pending.
        if (isShownToRoolup && (HideAsyncAction == null || HideAsyncAction.IsCompleted))
        {
            HideAsyncAction = Task.Factory.StartNew(AsyncTimeout, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
            HideAsyncAction.ContinueWith(ThreadRestore, CancellationToken.None, TaskContinuationOptions.None, uiScheduler);
        }

        // A queued expand waits one second on a pool thread in the same way, then ThreadCollapse
        // replays it.
        if (isHiddenToExpand && (ShowAsyncAction == null || ShowAsyncAction.IsCompleted))
        {
            ShowAsyncAction = Task.Factory.StartNew(Do, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
            ShowAsyncAction.ContinueWith(ThreadCollapse, CancellationToken.None, TaskContinuationOptions.None, uiScheduler);
        }

        UpdateSizes(collapse);

        // Passes true only after an expand, which triggers the bottom-alignment reset in
        // EnableExpandTrigger.
        EnableExpandTrigger(!collapse);
    }

    /// <summary>
    /// Only a completed collapse restores the host placement; an expand leaves it at Absolute.
    /// </summary>
    private void UpdateSizes(bool collapse)
    {
        if (collapse)
        {
            placementHost.ExpandToPlacement(HoveringPlacement);
        }
    }


    /// <summary>
    /// Pending one-second wait that replays a queued collapse.
    /// </summary>
    Task HideAsyncAction = null;

    /// <summary>
    /// Queued expand request, set while a collapse animation runs.
    /// </summary>
    private bool isHiddenToExpand;

    /// <summary>
    /// Pending one-second wait that replays a queued expand.
    /// </summary>
    Task ShowAsyncAction = null;

    /// <summary>
    /// Queued collapse request, set while an expand animation runs.
    /// </summary>
    private bool isShownToRoolup;


    /// <summary>
    /// Any window size change while placed at Top and expanded switches to Center, after which
    /// ChangeState refuses all requests. UpdateSizes(false) itself changes nothing.
    /// </summary>
    private void RestorePlacement(object sender, SizeChangedEventArgs e)
    {
        if (HoveringPlacement == PlacementMode.Top && !IsCollapsed())
        {
            HoveringPlacement = PlacementMode.Center;
            UpdateSizes(false);
        }
    }


    /// <summary>
    /// Blocks a pool thread for one second before ThreadRestore runs.
    /// </summary>
    private static void AsyncTimeout()
    {
        System.Threading.Thread.Sleep(1000);
    }

    /// <summary>
    /// On the task completed.
    /// </summary>
    /// <param name="task">The task.</param>
    void ThreadRestore(Task task)
    {
        // Replays the collapse only if the flag is still set and the container is still expanded;
        // a newer animation may have cleared the flag.
        if (isShownToRoolup && !IsCollapsed())
        {
            isShownToRoolup = false;
            ChangeState(true);
        }
    }



    /// <summary>
    /// Blocks a pool thread for one second before ThreadCollapse runs.
    /// </summary>
    private static void Do()
    {
        System.Threading.Thread.Sleep(1000);
    }
    /// <summary>
    /// Threads the auto hide.
    /// </summary>
    /// <param name="task">The task.</param>
    void ThreadCollapse(Task task)
    {
        // Replays the expand only if the flag is still set and the container is still collapsed.
        if (isHiddenToExpand && IsCollapsed())
        {
            isHiddenToExpand = false;
            ChangeState(false);
        }
    }
    #endregion

    /// <summary>
    /// Window whose events are hooked in the constructor; cast to AutoExpandPanel for the keep-open
    /// and keep-close flags.
    /// </summary>
    Window _root;
}
