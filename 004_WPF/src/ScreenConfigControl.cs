/*
 * Keeps a screen configuration in step with the machine's real monitors: it reads the live
 * topology into ActiveMonitors, copies settings from another ScreenConfig while reporting whether
 * anything differed, brings extra monitors up through DisplayGate and waits for them to appear,
 * and applies, captures or restores per-monitor resolutions. A cached MonitorQuery is rebuilt
 * before each display change so later reads see current modes. The static suspend counter is
 * raised around every apply step and lowered in a finally block. The config sink is paused before
 * changes, then either notified after success or resumed after a failure.
 */
using GalroLio.Common;
using GalroLio.WinApi;
using StringTable;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

public class ScreenConfigControl : ScreenConfig
{
    private const string ComponentName = "SdScreenConfigControl";

    /// <summary>
    /// Lazily created and shared by all methods of this instance; callers that change or re-read
    /// display modes pass refresh=true first so stale mode lists are not reused.
    /// </summary>
    private MonitorQuery monitorQuery;
    /// <summary>
    /// Static, so it is shared by every instance: a nonzero value means at least one apply step is
    /// running somewhere, which IsSuspended reports.
    /// </summary>
    private static int suspendCount;
    /// <summary>
    /// May be null; each direct use either checks it or runs only after PauseConfigSink returned
    /// true, which needs a non-null sink.
    /// </summary>
    private readonly IConfigSink configSink;

    /// <summary>
    /// Returns the cached query, building a new one when none exists yet or when refresh is true.
    /// </summary>
    private MonitorQuery GetMonitorQuery(bool refresh = false)
    {
        if (monitorQuery == null || refresh)
        {
            monitorQuery = new MonitorQuery(true);
        }
        return monitorQuery;
    }

    public static bool IsSuspended()
    {
        return suspendCount > 0;
    }

    /// <summary>
    /// Works as a nesting counter: two true calls followed by one false call leave the count at 1,
    /// so IsSuspended stays true until the outer caller finishes. An unmatched false call is
    /// clamped at 0 instead of going negative.
    /// </summary>
    public static void SetSuspended(bool suspended)
    {
        if (suspended)
        {
            suspendCount++;
            return;
        }
        suspendCount--;
        if (suspendCount < 0)
        {
            suspendCount = 0;
        }
    }

    public ScreenConfigControl(IConfigSink sink) : base(true)
    {
        configSink = sink;
    }

    /// <summary>
    /// Rebuilds ActiveMonitors from the live topology. The query is refreshed before
    /// AddActiveMonitor reads resolutions from it. Any exception is logged and swallowed, so the
    /// list may be left cleared or only partly rebuilt.
    /// </summary>
    public void RefreshActiveMonitors()
    {
        try
        {
            DisplayTopology topology;
            base.InitMonitorsBaseInfo(out topology);
            this.GetMonitorQuery(true);
            base.UpdateActiveMonitorIndexes(-1);
            List<int> list = new List<int>();
            // The indexes are copied into a separate list before ActiveMonitors is cleared, and
            // one entry is then added per index in that order.
            list.AddRange(base.GetActiveMonitorIndexes());
            ActiveMonitors.Clear();
            foreach (int current in list)
            {
                this.AddActiveMonitor(topology.A(current));
            }
        }
        catch (Exception e)
        {
            LogFacade.LogError(string.Format(StringPool.GetString31(), StringPool.GetString32()), e);
        }
    }

    /// <summary>
    /// Builds one monitor entry from a topology slot, taking the mode list for the slot's device
    /// index from the cached query.
    /// </summary>
    private void AddActiveMonitor(MonitorSlot slot)
    {
        ActiveMonitorConfig activeMonitorConfig = new ActiveMonitorConfig
        {
            Index = slot.adD,
            DeviceIndex = slot.adc,
            IsPrimary = slot.adC,
            Size = slot.a(),
            ScreenRect = slot.B(),
            Resolutions = this.GetMonitorQuery(false).A(slot.adc)
        };
        // Falls back to the monitor's current size as its only resolution, so an added entry never
        // has an empty list.
        if (activeMonitorConfig.Resolutions.Count == 0)
        {
            activeMonitorConfig.Resolutions.Add(new ScreenResolution(activeMonitorConfig.Size));
        }
        ActiveMonitors.Add(activeMonitorConfig);
    }

    /// <summary>
    /// Merges source into this config. changed is raised only by the fields compared below, while
    /// LockInput, FrameRateMode and DrawCursor are overwritten without affecting it.
    /// </summary>
    public void CopyFrom(ScreenConfig source, bool applyResolutions, bool allowApply, out bool changed)
    {
        changed = false;
        if (BitmapQualityMode != source.BitmapQualityMode)
        {
            BitmapQualityMode = source.BitmapQualityMode;
            changed = true;
        }
        if (BitmapSizeMode != source.BitmapSizeMode)
        {
            BitmapSizeMode = source.BitmapSizeMode;
            changed = true;
        }
        if (DisableAero != source.DisableAero)
        {
            DisableAero = source.DisableAero;
            changed = true;
        }
        if (DisableDesktopWallpaper != source.DisableDesktopWallpaper)
        {
            DisableDesktopWallpaper = source.DisableDesktopWallpaper;
            changed = true;
        }
        if (InputControl.BlackScreen != source.InputControl.BlackScreen)
        {
            InputControl.BlackScreen = source.InputControl.BlackScreen;
            changed = true;
        }
        InputControl.LockInput = source.InputControl.LockInput;
        FrameRateMode = source.FrameRateMode;
        DrawCursor = source.DrawCursor;
        // A count of 0 is treated as not yet set. For example, 0 against a source with 2 takes 2
        // without reporting a change, but 1 against 2 sets changed.
        if (MonitorsCount == 0)
        {
            MonitorsCount = source.MonitorsCount;
        }
        else if (MonitorsCount != source.MonitorsCount)
        {
            MonitorsCount = source.MonitorsCount;
            changed = true;
        }
        // A negative primary index is likewise treated as unset and is filled in silently.
        if (PrimaryMonitorIndex < 0)
        {
            PrimaryMonitorIndex = source.PrimaryMonitorIndex;
        }
        else if (PrimaryMonitorIndex != source.PrimaryMonitorIndex)
        {
            PrimaryMonitorIndex = source.PrimaryMonitorIndex;
            changed = true;
        }
        DefaultMonitorResolutions = null;
        if (source.DefaultMonitorResolutions != null)
        {
            // Copies into a new list so later edits to either config's list do not affect the
            // other list.
            DefaultMonitorResolutions = new List<ScreenResolution>(source.DefaultMonitorResolutions);
        }
        source.Vdd.Copy(Vdd);
        bool monitorsMatch = true;
        // When the source has monitors and its layout differs, the layout and multi-monitor mode
        // are adopted and resolution apply is skipped for this call.
        if (source.ActiveMonitors != null && source.ActiveMonitors.Count > 0 && !ActiveMonitorsConfigMatch(source))
        {
            UpdateActiveMonitorIndexes(source.GetActiveMonitorIndexes());
            MultiMonitorMode = source.MultiMonitorMode;
            monitorsMatch = false;
            changed = true;
        }
        // Each local monitor takes its settings from the source monitor with the same Index, so
        // the source is expected to hold an entry for every Index present here.
        foreach (ActiveMonitorConfig current in ActiveMonitors)
        {
            source.ActiveMonitorByIndex(current.Index).Copy(current, false);
        }
        // Resolutions are pushed to the hardware only when both flags allow it and the layout
        // already matched; a real mode change also sets changed.
        if (applyResolutions && allowApply && monitorsMatch)
        {
            changed |= this.ApplyMonitorResolutions(ActiveMonitors);
        }
    }

    /// <summary>
    /// Enables or disables the extra displays and returns whether the request succeeded. The
    /// suspend counter stays raised for the whole call. configured decides in the finally block
    /// whether the sink is notified or resumed.
    /// </summary>
    public bool ApplyConfiguration(bool force, bool enable, List<ActiveMonitorConfig> monitors)
    {
        string context = string.Format(StringPool.GetString33(), StringPool.GetString32());
        LogFacade.LogInfo(StringPool.GetString34(), new object[]
        {
            context,
            force,
            enable
        });
        ScreenConfigControl.SetSuspended(true);
        bool sinkPaused = false;
        bool configured = false;
        bool result;
        try
        {
            // Disable path: if the first gate call returns false there is nothing to undo and true
            // is returned. Otherwise the sink is paused, and success of G() sets configured and
            // waits for the device to release.
            if (!enable)
            {
                if (!DisplayGate.A().f())
                {
                    result = true;
                }
                else
                {
                    sinkPaused = this.PauseConfigSink();
                    if (DisplayGate.A().G())
                    {
                        configured = true;
                        this.WaitForDeviceRelease();
                    }
                    result = configured;
                }
            }
            else
            {
                // Enable path continues when the gate call returns true or when the forced check
                // allows it; a null monitor list, a true result from the session check, or a false
                // F() each return false before any change is made.
                if (!DisplayGate.A().f() && !DisplayGate.A(force))
                {
                    result = false;
                }
                else
                {
                    if (monitors == null)
                    {
                        LogFacade.LogTrace(StringPool.GetString35(), new object[]
                        {
                            context
                        });
                        result = false;
                    }
                    else
                    {
                        if (SessionUtil.B((uint)Process.GetCurrentProcess().SessionId))
                        {
                            LogFacade.LogTrace(StringPool.GetString36(), new object[]
                            {
                                context
                            });
                            result = false;
                        }
                        else
                        {
                            if (!DisplayGate.A().F())
                            {
                                result = false;
                            }
                            else
                            {
                                DisplayTopology topology = new DisplayTopology();
                                LogFacade.LogInfo(StringPool.GetString37(), new object[]
                                {
                                    context,
                                    topology.C(),
                                    monitors.Count
                                });
                                sinkPaused = this.PauseConfigSink();
                                bool allAdded = true;
                                for (int i = 0; i < monitors.Count; i++)
                                {
                                    // Only monitors beyond the current topology count are added.
                                    // For example, with 1 monitor present and 3 requested, indexes
                                    // 1 and 2 are added, each passing its resolutions as sizes.
                                    if (i > topology.C() - 1)
                                    {
                                        List<Size> list = new List<Size>(monitors[i].Resolutions.Count);
                                        list.AddRange(from r in monitors[i].Resolutions
                                                      select new Size(r.X, r.Y));
                                        LogFacade.LogInfo(StringPool.GetString38(), new object[]
                                        {
                                            context,
                                            i,
                                            1
                                        });
                                        // On the first failed add, G() is called on the gate and
                                        // the loop stops, so later monitors are not attempted.
                                        if (!DisplayGate.A().A(list))
                                        {
                                            LogFacade.LogTrace(StringPool.GetString39(), new object[]
                                            {
                                                context,
                                                i
                                            });
                                            allAdded = false;
                                            DisplayGate.A().G();
                                            break;
                                        }
                                    }
                                }
                                if (!allAdded)
                                {
                                    result = false;
                                }
                                else
                                {
                                    LogFacade.LogInfo(StringPool.GetString40(), new object[]
                                    {
                                        context
                                    });
                                    // WaitForMonitors replaces topology through ref, so the device
                                    // indexes below come from the refreshed layout, matched to the
                                    // monitor list by position.
                                    if (!this.WaitForMonitors(monitors.Count, ref topology))
                                    {
                                        result = false;
                                    }
                                    else
                                    {
                                        configured = true;
                                        for (int j = 0; j < monitors.Count; j++)
                                        {
                                            monitors[j].DeviceIndex = topology.A(j).adc;
                                        }
                                        this.ApplyMonitorResolutions(monitors);
                                        result = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        finally
        {
            ScreenConfigControl.SetSuspended(false);
            // After a failure a paused sink is resumed with A(true). After success b() is called
            // instead, and ApplyMonitorResolutions may already have called b() once.
            if (!configured)
            {
                if (sinkPaused)
                {
                    configSink.A(true);
                }
            }
            if (configured && configSink != null)
            {
                configSink.b();
            }
        }
        return result;
    }

    /// <summary>
    /// Returns true at once if the topology already holds count monitors. Otherwise it waits up to
    /// five rounds of three seconds, about 15 seconds in all, rebuilding the topology each round.
    /// </summary>
    private bool WaitForMonitors(int count, ref DisplayTopology topology)
    {
        string context = string.Format(StringPool.GetString41(), StringPool.GetString32());
        LogFacade.LogInfo(string.Format(StringPool.GetString42(), context, count));
        bool ready = topology.C() >= count;
        if (!ready)
        {
            bool deviceChecked = false;
            bool topologySet = false;
            for (int i = 0; i < 5; i++)
            {
                Task.Delay(3000).Wait();
                // The device query and the Extend topology request each repeat only until they
                // first succeed, then they are not called again in later rounds.
                if (!deviceChecked)
                {
                    MonitorQuery query = new MonitorQuery(false);
                    bool deviceState;
                    deviceChecked = query.A(StringPool.GetString43(), out deviceState);
                    LogFacade.LogInfo(StringPool.GetString44(), new object[]
                    {
                        context,
                        deviceChecked,
                        deviceState
                    });
                }
                DisplayConfigApi.DisplayConfigTopologyId topologyId;
                if (!topologySet)
                {
                    topologySet = DisplayConfigApi.A(DisplayConfigApi.DisplayConfigTopologyId.Extend, out topologyId);
                    LogFacade.LogInfo(StringPool.GetString45(), new object[]
                    {
                        context,
                        topologySet,
                        topologyId
                    });
                }
                topology = new DisplayTopology();
                // Ready needs both enough monitors and an empty A() string from the rebuilt
                // topology; the initial check before the loop only counts monitors.
                if (topology.C() >= count && string.IsNullOrEmpty(topology.A()))
                {
                    ready = true;
                    break;
                }
            }
        }
        if (ready)
        {
            LogFacade.LogInfo(StringPool.GetString46(), new object[]
            {
                context
            });
        }
        else
        {
            LogFacade.LogTrace(StringPool.GetString47(), new object[]
            {
                context
            });
        }
        return ready;
    }

    /// <summary>
    /// Polls up to five times and returns true as soon as the device query reports false. The delay
    /// follows only a failed check, so the worst case is five checks and 15 seconds before
    /// returning false.
    /// </summary>
    private bool WaitForDeviceRelease()
    {
        bool result = false;
        for (int i = 0; i < 5; i++)
        {
            MonitorQuery query = new MonitorQuery(true);
            if (!query.A(StringPool.GetString43()))
            {
                result = true;
                break;
            }
            Task.Delay(3000).Wait();
        }
        return result;
    }

    /// <summary>
    /// Returns false without touching displays when no saved monitors exist.
    /// </summary>
    public bool ApplySavedMonitors(ScreenConfig config)
    {
        return config.SavedMonitors != null && this.ApplyMonitorResolutions(config.SavedMonitors);
    }

    /// <summary>
    /// Records the current mode of each of the first MonitorsCount topology positions, using the
    /// slot size when the query returns no mode. The list is replaced first, so an exception, which
    /// is only logged, leaves a partial list.
    /// </summary>
    public void CaptureDefaultResolutions()
    {
        try
        {
            DefaultMonitorResolutions = new List<ScreenResolution>();
            DisplayTopology topology = new DisplayTopology();
            this.GetMonitorQuery(true);
            for (int i = 0; i < MonitorsCount; i++)
            {
                MonitorSlot slot = topology.A(i);
                string error;
                ScreenResolution screenResolution = this.GetMonitorQuery().a(slot.adc, out error);
                if (screenResolution == null)
                {
                    Size size = slot.a();
                    screenResolution = new ScreenResolution(size);
                }
                DefaultMonitorResolutions.Add(screenResolution);
            }
        }
        catch (Exception e)
        {
            LogFacade.LogError(string.Format(StringPool.GetString48(), StringPool.GetString32()), e);
        }
    }

    /// <summary>
    /// Sets each monitor's Size as its target mode wherever the current mode for its DeviceIndex
    /// differs, then calls a() on the query and b() on the sink once if anything changed. Monitors
    /// whose current mode cannot be read are skipped.
    /// </summary>
    private bool ApplyMonitorResolutions(List<ActiveMonitorConfig> monitors)
    {
        if (monitors == null)
        {
            return false;
        }
        this.GetMonitorQuery(true);
        bool changed = false;
        ScreenConfigControl.SetSuspended(true);
        try
        {
            try
            {
                foreach (ActiveMonitorConfig current in monitors)
                {
                    string error;
                    ScreenResolution screenResolution = this.GetMonitorQuery().a(current.DeviceIndex, out error);
                    if (screenResolution != null)
                    {
                        ScreenResolution screenResolution2 = new ScreenResolution(current.Size);
                        if (screenResolution.CompareTo(screenResolution2) != 0)
                        {
                            // changed is set before the mode call, so a failing call is caught and
                            // logged but still returns true.
                            changed = true;
                            this.PauseConfigSink();
                            this.GetMonitorQuery().A(current.DeviceIndex, screenResolution2, false);
                        }
                    }
                }
                if (changed)
                {
                    this.GetMonitorQuery().a();
                    if (configSink != null)
                    {
                        configSink.b();
                    }
                }
            }
            catch (Exception e)
            {
                LogFacade.LogError(string.Format(StringPool.GetString49(), StringPool.GetString32()), e);
            }
        }
        finally
        {
            ScreenConfigControl.SetSuspended(false);
        }
        return changed;
    }

    /// <summary>
    /// Does nothing until CaptureDefaultResolutions has filled the list. a() is called even when no
    /// mode differed, and errors are only traced.
    /// </summary>
    public void RestoreDefaultResolutions()
    {
        if (DefaultMonitorResolutions == null)
        {
            return;
        }
        this.GetMonitorQuery(true);
        try
        {
            DisplayTopology topology = new DisplayTopology();
            // Defaults are matched to monitors by topology position. Monitors beyond the captured
            // entries are left as they are.
            for (int i = 0; i < topology.C() && i < DefaultMonitorResolutions.Count; i++)
            {
                MonitorSlot slot = topology.A(i);
                string error;
                ScreenResolution screenResolution = this.GetMonitorQuery().a(slot.adc, out error);
                if (screenResolution != null && DefaultMonitorResolutions[i].CompareTo(screenResolution) != 0)
                {
                    this.GetMonitorQuery().A(slot.adc, DefaultMonitorResolutions[i], false);
                }
            }
            this.GetMonitorQuery().a();
        }
        catch (Exception e)
        {
            LogFacade.LogTrace(StringPool.GetString50(), new object[]
            {
                StringPool.GetString32(),
                e.Message
            });
        }
    }

    /// <summary>
    /// Pauses the sink only when it exists and B() returns true. The return value tells callers
    /// whether they must later resume it.
    /// </summary>
    private bool PauseConfigSink()
    {
        if (configSink != null && configSink.B())
        {
            configSink.A(false);
            return true;
        }
        return false;
    }
}
