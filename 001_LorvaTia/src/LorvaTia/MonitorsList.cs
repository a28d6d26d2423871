/*
 * Builds the items of a monitor selection menu from a screen configuration and works out the
 * menu's title text. Create first adds one entry per monitor. When there are several monitors it
 * then adds one entry per supported multi-monitor mode, and after that an optional virtual display
 * driver entry, with null entries acting as separators. The title is then chosen from the number
 * of active monitors. Any exception is logged and the partly built list is returned.
 */
using GalroLio.Common;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace LorvaTia
{
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public class MonitorsList
    {
        #region Variables

        /// <summary>
        /// Prefix for log messages, giving text such as MonitorsList.Create.
        /// </summary>
        private const string ClsName = "MonitorsList";

        #endregion

        #region Creation

        /// <summary>
        /// return list and set menu title according to number of monitors and selected monitor.
        /// </summary>
        /// <param name="screenConfig"></param>
        /// <param name="meetingContext">should current context be Meeting?</param>
        /// <param name="clientContext">should current context be Client?</param>
        /// <param name="managedContext"></param>
        /// <param name="providerInfo"></param>
        /// <param name="menuTitle"></param>
        /// <returns></returns>
        public static ObservableCollection<MonitorParameters> Create(ScreenConfig screenConfig, bool meetingContext, bool clientContext, bool managedContext, ProviderInfo providerInfo, out string menuTitle)
        {
            var list = new ObservableCollection<MonitorParameters>();
            menuTitle = string.Empty;
            try
            {
                // collect monitors displayed in the Menu.
                if (screenConfig == null || screenConfig.MonitorsCount < 1)
                {
                    // list contains one dummy argument
                    list.Add(new MonitorParameters(0, false, true));
                }
                else
                {
                    for (int i = 0; i < screenConfig.MonitorsCount; i++)
                    {
                        // A monitor shows as checked only in the one-window-per-monitor mode and
                        // only when its index is among the active ones.
                        var monitorParameters = new MonitorParameters(i,                                               // Index
                                                                      i == screenConfig.PrimaryMonitorIndex,           // IsPrimary
                                                                      screenConfig.MultiMonitorMode == MultiMonitorMode.ShowEveryMonitorInSeparateWindow &&
                                                                      screenConfig.GetActiveMonitorIndexes().Contains(i)); // IsChecked
                        list.Add(monitorParameters);
                    }

                    // special items, more then one monitor.
                    if (screenConfig.MonitorsCount > 1)
                    {
                        // Separator between the monitor entries and the mode entries, added only
                        // in client context.
                        if (clientContext)
                            list.Add(null); // separator

                        foreach (var multiMonitorMode in ScreenConfig.SupportedMultiMonitorModes(meetingContext))
                        {
                            // Mode entries use the negated enum value as Index, so a mode whose
                            // value is 2 gets Index -2. An entry is checked only when more than
                            // one monitor is active and that mode is the current one.
                            list.Add(new MonitorParameters(-(int)multiMonitorMode, // Index
                                                            false,
                                                            screenConfig.ActiveMonitors.Count > 1 &&
                                                            screenConfig.MultiMonitorMode == multiMonitorMode)
                            { MultiMonitorMode = multiMonitorMode });
                        }
                    }
                    // VDD
                    if (!meetingContext)
                    {
                        if (clientContext &&
                            VddEligibility.IsAllowed(screenConfig.Vdd.IsSupported, managedContext, providerInfo))
                        {
                            var displayDriverProbe = new DisplayDriverProbe();
                            // The driver entry appears when the probe sees more monitors than the
                            // configuration lists, for example 3 against 2, or when the driver is
                            // already enabled.
                            if (displayDriverProbe.GetMonitorCount() > screenConfig.MonitorsCount || screenConfig.Vdd.Enabled)
                            {
                                list.Add(null);
                                // Index -1000 with IsVddCommand marks the driver toggle, whose
                                // check state mirrors Vdd.Enabled.
                                list.Add(new MonitorParameters(-1000,
                                                               false,
                                                               screenConfig.Vdd.Enabled) { IsVddCommand = true });
                            }
                        }
                    }
                }

                // set Menu title.
                if (screenConfig == null || screenConfig.MonitorsCount < 1)
                {
                    menuTitle = string.Format(LorvaTia.Properties.Resources.strActiveMonitorDsc,
                        list.First().DisplayName);
                }
                else if (screenConfig.ActiveMonitors.Count == 1)
                {
                    // With exactly one active monitor the title names it. First throws if no list
                    // entry has that monitor's index, which the catch below turns into a log entry
                    // while the title stays empty.
                    menuTitle = string.Format(LorvaTia.Properties.Resources.strActiveMonitorDsc,
                        list.First(a => a.Index == screenConfig.ActiveMonitors[0].Index).DisplayName);
                }
                else
                {
                    menuTitle = LabelFormatter.MultiMonitorModeText(screenConfig.MultiMonitorMode);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged at info level, and the caller still receives the list built
                // so far.
                LogHelper.LogInfo(string.Format("{0}.Create", ClsName), ex);
            }

            return list;
        }

        #endregion
    }
}
