/*
 * Collects diagnostic files and an environment report for a feedback submission, zips them,
 * Base64-encodes the archive and sends it to one of two SOAP report services. SendReport asks the
 * subclass for a FeedbackConfig and then takes either the standalone path (SubmitNotRegistered5)
 * or the managed path (ReportIssue2). Both paths build the attachment through GetAttachmentData
 * and ZipAttachedFiles, which merge subclass-supplied files with a system-info file and the
 * install log. One per-instance CancellationTokenSource, Cts, is created at the start of a send or
 * save and cleared at its end; Cancel and every long step read it. GetEnvironmentInfo fills a
 * shared StringBuilder section by section and expects Cts to be set when it runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using GalroLio.CommonHelpers.SystemInfo;
using GalroLio.CorpServices.Activation;
using GalroLio.CorpServices.Feedback.WebServices;
using GalroLio.CorpServices.Zip;
using GalroLio.WinApi;
using ReportIssue = GalroLio.CorpServices.Feedback.WebServices.ReportIssue;
using ReportIssue2 = GalroLio.CorpServices.Feedback.WebServices.ReportIssue2;

namespace GalroLio.CorpServices.Feedback
{
    public abstract class FeedbackHelperBase
    {
        /// <summary>
        /// Prefix for every log message written here, as in "FeedbackHelper.SendReport".
        /// </summary>
        private const string ClsName = "FeedbackHelper";

        /// <summary>
        /// Outcome of SendReport: Success when the service call returns true, Cancelled when it
        /// returns false after Cancel was requested, and Failure otherwise or on any exception.
        /// </summary>
        [Obfuscation]
        public enum SendReportResult
        {
            Success,
            Failure,
            Cancelled
        }

        /// <summary>
        /// Service clients are created on first use and then cached for the life of the instance.
        /// </summary>
        private ReportIssue _reportStandalone;
        private ReportIssue2 _reportManaged;
        /// <summary>
        /// _sb and _wmiOsInfo are scratch state that GetEnvironmentInfo replaces on each call and
        /// that its section helpers append to and read.
        /// </summary>
        private StringBuilder _sb;
        private SystemOsInfo _wmiOsInfo;

        /// <summary>
        /// Not null only while SendReport or SaveReportAttachments is running. XmlIgnore keeps it
        /// out of XML serialization of derived types.
        /// </summary>
        [XmlIgnore]
        public CancellationTokenSource Cts { get; private set; }

        /// <summary>
        /// Runs the blocking SendReport on a thread-pool thread, so a caller such as a UI thread
        /// stays free to call Cancel.
        /// </summary>
        public async Task<SendReportResult> SendReportAsync(UserDefinedFeedbackConfig config)
        {
            return await Task.Run(() => SendReport(config));
        }

        public SendReportResult SendReport(UserDefinedFeedbackConfig userDefinedConfig)
        {
            // A fresh source for each call. Cancel reaches only whichever operation last assigned
            // this shared field.
            Cts = new CancellationTokenSource();
            try
            {
                var config = GetFeedbackConfig(userDefinedConfig);
                // A false result means Cancelled only when the token was signalled. For example, a
                // cancel during zipping leaves the empty temp file, the send path returns false
                // before contacting the service, and the result is Cancelled.
                return (config.IsManaged
                            ? SendReportManaged(config)
                            : SendReportStandalone(config))
                           ? SendReportResult.Success
                           : Cts.IsCancellationRequested
                                 ? SendReportResult.Cancelled
                                 : SendReportResult.Failure;
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("{0}.SendReport", ClsName), ex);
                return SendReportResult.Failure;
            }
            finally
            {
                // Dispose errors are swallowed so that the result computed above is still
                // returned.
                try
                {
                    Cts.Dispose();
                }
                catch
                {
                }
                // Clearing the field makes a later Cancel a no-op instead of touching a disposed
                // source.
                Cts = null;
            }
        }

        /// <summary>
        /// Derived classes merge the user's input with product, build, hardware-id and endpoint
        /// data. The result decides IsManaged and what each request carries.
        /// </summary>
        public abstract FeedbackConfig GetFeedbackConfig(UserDefinedFeedbackConfig userDefinedConfig);

        private bool SendReportStandalone(FeedbackConfig config)
        {
            EnsureStandaloneReportService();
            // Building the attachment can take long, so cancellation is checked right after it and
            // before any network call.
            string attachmentsData = config.AttachLogs ? GetAttachmentData() : string.Empty;
            if (Cts.IsCancellationRequested)
                return false;
            int mailAssignErrCode;
            // The hardware id is encrypted before sending. The mail-assignment error code is
            // received but not used, and only the boolean result matters.
            return _reportStandalone.SubmitNotRegistered5(config.ProductAlias, config.BuildNumber, config.UserName,
                                                          config.Email, config.Text, config.PostToForum,
                                                          attachmentsData, EncryptUtils.EncryptData(config.Hid),
                                                          config.ActivationKey, out mailAssignErrCode);
        }

        private void EnsureStandaloneReportService()
        {
            if (_reportStandalone == null)
            {
                _reportStandalone = new ReportIssue
                    {
                        Url = GalroLio.CorpServices.ServiceSettings.Get("ReportIssueUrl", "https://www.reportservice.example/service/reportissue.asmx"),
                        AllowAutoRedirect = true,
                        Timeout = 900000
                    };
            }
        }

        private bool SendReportManaged(FeedbackConfig config)
        {
            // Same order as the standalone path: client, attachment, cancellation check, then
            // submit.
            EnsureManagedReportService(config);
            string attachmentsData = config.AttachLogs ? GetAttachmentData() : string.Empty;
            if (Cts.IsCancellationRequested)
                return false;

            var request = new ReportIssueSubmitRequest();
            FillManagedReportRequest(request, config);
            // Data is set after the shared fields because only this request type carries the
            // Base64 archive.
            request.Data = attachmentsData;

            // Result is the boolean success flag inside the service response object.
            return _reportManaged.ReportIssue(request).Result;
        }

        /// <summary>
        /// Two-step managed submission without attachments and without Cts. The first call creates
        /// a support case, and its SupportCaseId is passed to the second call, which sends the
        /// support emails. A false result at either step yields Failure. Exceptions are not caught
        /// here.
        /// </summary>
        public SendReportResult SendReportManaged2(UserDefinedFeedbackConfig userDefinedConfig)
        {
            var config = GetFeedbackConfig(userDefinedConfig);            
            EnsureManagedReportService(config);

            var submitRequest = new ReportIssueGetSTSSubmitRequest();
            FillManagedReportRequest(submitRequest, config);

            var submitResponse = _reportManaged.ReportIssueSTS(submitRequest);
            if (!submitResponse.Result)
                return SendReportResult.Failure;

            var emailRequest = new ReportIssueSendSupportEmailsSubmitRequest();
            FillManagedReportRequest(emailRequest, config);
            emailRequest.SupportCaseId = submitResponse.SupportCaseId;

            var emailResponse = _reportManaged.ReportIssueEmail(emailRequest);
            if (!emailResponse.Result)
                return SendReportResult.Failure;

            return SendReportResult.Success;
        }

        private void EnsureManagedReportService(FeedbackConfig config)
        {
            if (_reportManaged == null)
            {
                // Built only once, so an endpoint from a later config with a different
                // ManagedServiceEndpoint is ignored. Trailing slashes are trimmed first: "svc//"
                // becomes "svc/webservices/reportissue2.asmx".
                _reportManaged = new ReportIssue2
                              {
                                  Url =
                                      config.ManagedServiceEndpoint.TrimEnd(new[] { '/' }) + "/webservices/reportissue2.asmx",
                                  AllowAutoRedirect = true
                              };
            }
        }

        /// <summary>
        /// Copies the fields common to all managed request types through their shared base type.
        /// Callers set type-specific fields such as Data or SupportCaseId afterwards.
        /// </summary>
        private void FillManagedReportRequest(ReportIssueSubmitBase request, FeedbackConfig config)
        {
            request.ComputerName = config.ComputerName;
            request.ProductID = config.ProductId;
            request.BuildType = config.MbsBuildType;
            request.BuildVersion = config.BuildNumber;
            request.UserFirstName = config.UserName;
            request.UserEmail = config.Email;
            request.Message = config.Text;
            request.HID = config.Hid;
            request.OwnerID = config.MbsOwnerId;
        }

        private string GetAttachmentData()
        {
            // GetTempFileName creates an empty file. If zipping is cancelled before Create, the
            // read returns zero bytes and the result is an empty string.
            string tempFile = Path.GetTempFileName();
            try
            {
                ZipAttachedFiles(tempFile); 
                byte[] attachmentBytes = File.ReadAllBytes(tempFile);
                // Base64 turns every 3 bytes into 4 characters, so a 3 MB archive becomes a string
                // of about 4 MB.
                return Convert.ToBase64String(attachmentBytes);
            }
            finally
            {
                // The temp file is removed even when zipping or reading throws.
                File.Delete(tempFile);
            }
        }

        /// <summary>
        /// Writes a zip of the subclass files, the generated system-info file and the install log
        /// to path. Cancellation is checked between each stage and for each file. Once it is
        /// signalled, no archive is written.
        /// </summary>
        private void ZipAttachedFiles(string path)
        {
            var zipFiles = GetAttachedFilesList().ToList();

            if (Cts.IsCancellationRequested)
                return;

            // Generating the system-info report is the slow part (WMI, modules), which is why it
            // sits between cancellation checks.
            zipFiles.Add(GenerateSystemInfoFile());

            if (Cts.IsCancellationRequested)
                return;

            zipFiles.Add(GetInstallLogFile());

            if (Cts.IsCancellationRequested)
                return;

            try
            {
                var zip = new ZipCreator();
                foreach (var attachedFile in zipFiles)
                {
                    if (Cts.IsCancellationRequested)
                        break;
                    // Entries with an empty path or a missing file are skipped silently, so an
                    // absent install.log does not fail the report.
                    if (!string.IsNullOrEmpty(attachedFile.FullPath) && File.Exists(attachedFile.FullPath))
                    {
                        zip.AddFile(attachedFile);
                    }
                }
                if (!Cts.IsCancellationRequested)
                    zip.Create(path);
            }
            finally
            {
                // Runs on success, cancellation or exception, so generated temporary files flagged
                // DeleteAfterSending never remain on disk.
                foreach (var attachedFile in zipFiles)
                {
                    if (attachedFile.DeleteAfterSending)
                    {
                        try
                        {
                            File.Delete(attachedFile.FullPath);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(string.Format("{0}.ZipAttachedFiles.DeleteFile({1})", ClsName,
                                                       attachedFile.FullPath), ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds an existing file to the list once. Paths are compared ordinally and ignoring case,
        /// so "C:\Logs\a.log" and "c:\logs\A.LOG" count as the same file.
        /// </summary>
        public void AttachFile(List<AttachedFile> filesList, string filePath)
        {
            if (!File.Exists(filePath))
                return;
            if (filesList.Any(f => string.Compare(f.FullPath, filePath, StringComparison.OrdinalIgnoreCase) == 0))
                return;

            filesList.Add(new AttachedFile(filePath, null, false));
        }

        protected abstract AttachedFile GenerateSystemInfoFile();
        protected abstract IEnumerable<AttachedFile> GetAttachedFilesList();

        /// <summary>
        /// Produces the same archive as a report but saves it at path instead of sending it. Cts is
        /// set so that Cancel and the environment sections have a token to check.
        /// </summary>
        public void SaveReportAttachments(string path)
        {
            Cts = new CancellationTokenSource();
            ZipAttachedFiles(path);
            Cts.Dispose();
            Cts = null;
        }

        public async Task SaveReportAttachmentsAsync(string path)
        {
            await Task.Run(() => SaveReportAttachments(path));
        }

        /// <summary>
        /// Any exception is swallowed, for example when the source is disposed by a finishing
        /// operation between the null check and Cancel.
        /// </summary>
        public void Cancel()
        {
            try
            {
                if (Cts != null)
                {
                    Cts.Cancel();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds a multi-section text report in a fixed order, separated by blank lines. Each
        /// section logs its own failures and keeps the lines it already appended, so one failing
        /// section does not stop the next ones. The outer catch returns whatever text was built
        /// before the exception that reached it.
        /// </summary>
        public string GetEnvironmentInfo()
        {
            _sb = new StringBuilder();
            // Queried once and shared by the system, hardware and runtime sections.
            _wmiOsInfo = new SystemOsInfo(true);

            try
            {
                GetEnvironmentInfo_AddSystemInfo();
                _sb.AppendLine();
                GetEnvironmentInfo_AddHardware();
                _sb.AppendLine();
                GetEnvironmentInfo_AddDisks();
                _sb.AppendLine();
                GetEnvironmentInfo_AddTmpPaths();
                _sb.AppendLine();
                GetEnvironmentInfo_AddRuntimeInfo();
                _sb.AppendLine();
                GetEnvironmentInfo_AddAntivirusInfo();
                _sb.AppendLine();
                GetEnvironmentInfo_AddLibraryInfo();
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("{0}.GetEnvironmentInfo", ClsName), ex);
            }

            return _sb.ToString();
        }

        private void GetEnvironmentInfo_AddSystemInfo()
        {
            // Cancellation skips the whole section, and an earlier cancel leaves a report that
            // holds only blank separator lines.
            if (Cts.IsCancellationRequested)
                return;
            string clsAndMethodName = string.Format("{0}.GetEnvironmentInfo_AddSystemInfo", ClsName);

            try
            {
                _sb.AppendLine("System information:");
                _sb.AppendLine(string.Format(" Operating system: {0} ({1}-bit)", _wmiOsInfo.Caption,
                                             Environment.Is64BitOperatingSystem ? 64 : 32));
                _sb.AppendLine(string.Format(" Version {0}", Environment.OSVersion.Version));
                _sb.AppendLine(string.Format(" Framework version: {0}", Environment.Version));
                _sb.AppendLine(string.Format(" Installed framework versions: {0}",
                                             NetFramework.GetInstalledFrameworksReportString()));
                _sb.AppendLine(string.Format(" Current culture: {0}, {1}",
                                             Thread.CurrentThread.CurrentCulture.Name,
                                             Thread.CurrentThread.CurrentCulture.EnglishName));
                _sb.AppendLine(string.Format(" Current ui culture: {0}, {1}",
                                             Thread.CurrentThread.CurrentUICulture.Name,
                                             Thread.CurrentThread.CurrentUICulture.EnglishName));
                _sb.AppendLine(string.Format(" IP: {0}", string.Join(", ", NetworkHelper.GetInternalIpAddresses())));

                // Treating local time as UTC and subtracting real UTC gives the local offset. At
                // UTC+3, 15:00 minus 12:00 gives 3h, which renders as "(GMT+03:00)". A negative
                // offset carries its own minus sign through the number format.
                TimeSpan timeDiff = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Utc) - DateTime.UtcNow;
                string timeZoneDiff = string.Format("(GMT{0}{1:00}:{2:00})", timeDiff > TimeSpan.Zero ? "+" : string.Empty,
                                                    timeDiff.Hours, timeDiff.Minutes);
                _sb.AppendLine(string.Format(" Time zone: {0}. {1} {2}",
                                             TimeZoneInfo.Local.DisplayName,
                                             DateTime.Now.IsDaylightSavingTime() ? "Daylight saving time" : "Standard time", 
                                             timeZoneDiff));

                // Falls back to the raw WMI value when it cannot be parsed as a DMTF datetime, so
                // the line still shows something.
                string systemUptime = _wmiOsInfo.LastBootUpTime;
                if (!string.IsNullOrEmpty(_wmiOsInfo.LastBootUpTime))
                {
                    try
                    {
                        // TimeSpan.ToString gives d.hh:mm:ss.fffffff, for example
                        // "2.04:10:05.1234567".
                        systemUptime = (DateTime.Now - ManagementDateTimeConverter.ToDateTime(_wmiOsInfo.LastBootUpTime)).ToString();
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(string.Format("{0}: failed to parse last system boot time: {1}", clsAndMethodName, systemUptime), ex);
                    }
                }
                _sb.AppendLine(string.Format(" System uptime: {0}", systemUptime));
            }
            catch (Exception ex)
            {
                Logger.Error(clsAndMethodName, ex);
            }
        }

        private void GetEnvironmentInfo_AddHardware()
        {
            if (Cts.IsCancellationRequested)
                return;
            try
            {
                _sb.AppendLine("Hardware:");

                var processors = SystemProcessorsInfo.GetList();
                // Processors count is the number of entries SystemProcessorsInfo returns. Thread
                // count is the logical processor count from the runtime, so a single 8-thread CPU
                // prints 1 and 8.
                _sb.AppendLine(string.Format(" Processors count: {0}", processors.Count));
                _sb.AppendLine(string.Format(" Thread count: {0}", Environment.ProcessorCount));
                foreach (var processorInfo in processors)
                {
                    _sb.AppendLine(string.Format(" Model: {0}", processorInfo.Model));
                    _sb.AppendLine(string.Format(" Family: {0}", processorInfo.Family));
                }
                _sb.AppendLine(string.Format(" Architecture: {0}",
                                             Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE")));

                // The casts to ulong are needed because FormatStorageSizeString works on ulong.
                _sb.AppendLine(string.Format(" Physical memory size: {0}", ((ulong)_wmiOsInfo.TotalPhysicalMemory).FormatStorageSizeString()));
                _sb.AppendLine(string.Format(" Virtual memory size: {0}", ((ulong)_wmiOsInfo.TotalVirtualMemory).FormatStorageSizeString()));
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("{0}.GetEnvironmentInfo_AddHardware", ClsName), ex);
            }
        }

        private void GetEnvironmentInfo_AddDisks()
        {
            if (Cts.IsCancellationRequested)
                return;
            try
            {
                _sb.AppendLine("Disk information");
                long totalSize;
                long totalFreeSpace;
                // GetDrives also returns totals summed over the drives it lists, which feed the
                // final line.
                foreach (var driveInfo in DiskDriveInfo.GetDrives(out totalSize, out totalFreeSpace))
                {
                    _sb.AppendLine(string.Format(" {0}", driveInfo.GetReportString()));
                }
                _sb.AppendLine(string.Format(" Total: {0} free of {1}", 
                    ((ulong)totalFreeSpace).FormatStorageSizeString(),
                    ((ulong)totalSize).FormatStorageSizeString()));
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("{0}.GetEnvironmentInfo_AddDisks", ClsName), ex);
            }
        }

        private void GetEnvironmentInfo_AddTmpPaths()
        {
            if (Cts.IsCancellationRequested)
                return;
            try
            {
                // Two scopes times two variables give four lines. The values are read per scope,
                // not from this process's environment.
                var targets = new List<EnvironmentVariableTarget>
                {
                    EnvironmentVariableTarget.User, EnvironmentVariableTarget.Machine
                };
                foreach (var target in targets)
                {
                    var targetName = target == EnvironmentVariableTarget.User ? "user" : "system";
                    var environmentVariables = new List<string>
                    {
                        "TMP", "TEMP"
                    };
                    foreach (var environmentVariable in environmentVariables)
                    {
                        var tmpVariableValue = Environment.GetEnvironmentVariable(environmentVariable, target);
                        // Directory.Exists returns false for a null or unset value, so a missing
                        // variable prints as empty with "not exist!".
                        _sb.AppendLine(string.Format(" {0} {1}: {2} ({3})", targetName, environmentVariable,
                                                     tmpVariableValue,
                                                     Directory.Exists(tmpVariableValue) ? "exist" : "not exist!"));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("{0}.GetEnvironmentInfo_AddTmpPaths", ClsName), ex);
            }
        }

        private void GetEnvironmentInfo_AddRuntimeInfo()
        {
            if (Cts.IsCancellationRequested)
                return;
            try
            {
                Process currentProcess = Process.GetCurrentProcess();
                _sb.AppendLine("Runtime information:");
                _sb.AppendLine(string.Format(" {0} is a {1}-bit process", currentProcess.ProcessName,
                                             Environment.Is64BitProcess ? 64 : 32));
                _sb.AppendLine(string.Format(" Run under: {0}\\{1}", Environment.UserDomainName, Environment.UserName));
                _sb.AppendLine(string.Format(" Is administrator: {0}", WindowsInformation.IsAdmin()));
                string domain = GroupPolicyObject.GetDomain();
                // An empty or null domain is printed as "not in domain".
                _sb.AppendLine(string.Format(" Domain: {0}", !string.IsNullOrEmpty(domain) ? domain : " not in domain"));
                _sb.AppendLine(string.Format(" Computer name: {0}", Environment.MachineName));
                _sb.AppendLine();  
                _sb.AppendLine(string.Format(" Memory usage: {0}", ((ulong) currentProcess.WorkingSet64).FormatStorageSizeString()));
                _sb.AppendLine(string.Format(" Paged memory usage: {0}", ((ulong)currentProcess.PagedMemorySize64).FormatStorageSizeString()));
                _sb.AppendLine(string.Format(" Peak memory usage: {0}", ((ulong)currentProcess.PeakWorkingSet64).FormatStorageSizeString()));
                _sb.AppendLine(string.Format(" Peak paged memory usage: {0}", 
                    ((ulong)currentProcess.PeakPagedMemorySize64).FormatStorageSizeString()));
                // Available memory is derived from the shared WMI OS info, unlike the per-process
                // figures above it.
                _sb.AppendLine(string.Format(" Available memory size: {0}", ((ulong)WindowsInformation.GetAvailableMemory(_wmiOsInfo)).FormatStorageSizeString()));
                _sb.AppendLine(string.Format(" Processor time: {0}", currentProcess.TotalProcessorTime.FormatTimeSpanString()));
                _sb.AppendLine(string.Format(" Uptime: {0}", DateTime.Now.Subtract(currentProcess.StartTime).FormatTimeSpanString()));
                // Number of GDI objects this process currently holds, as reported by
                // GetGuiResources.
                _sb.AppendLine(string.Format(" GDI objects count: {0}", NativeMethods.GetGuiResources(currentProcess.Handle, NativeMethods.GuiResourceFlags.GdiObjects)));
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("{0}.GetEnvironmentInfo_AddRuntimeInfo", ClsName), ex);
            }
        }

        private void GetEnvironmentInfo_AddAntivirusInfo()
        {
            if (Cts.IsCancellationRequested)
                return;
            try
            {
                _sb.AppendLine("Installed antivirus:");
                var antiVirusInfo = WmiAntivirusInfo.GetList(true);
                // An empty list gets an explicit line, so the section never appears without
                // content.
                if (antiVirusInfo.Count == 0)
                {
                    _sb.AppendLine(" No antivirus found");
                }
                else
                {
                    foreach (var wmiAntivirusInfo in antiVirusInfo)
                    {
                        _sb.AppendLine(string.Format(" {0}", wmiAntivirusInfo.GetReportString()));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("{0}.GetEnvironmentInfo_AddAntivirusInfo", ClsName), ex);
            }
        }

        private void GetEnvironmentInfo_AddLibraryInfo()
        {
            if (Cts.IsCancellationRequested)
                return;
            try
            {
                _sb.AppendLine("Modules information:");
                // Lists the DLL and EXE files next to the executing assembly, not the working
                // directory.
                var appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                _sb.AppendLine(string.Format(" Location: {0}", appPath));
                var files = new List<string>();
                files.AddRange(Directory.GetFiles(appPath, "*.dll"));
                files.AddRange(Directory.GetFiles(appPath, "*.exe"));
                // The two lists are merged and sorted ordinally ignoring case, so DLLs and EXEs
                // are interleaved alphabetically. Each line ends with the file size in bytes.
                files.Sort((a, b) => string.Compare(a, b, StringComparison.OrdinalIgnoreCase));
                foreach (var file in files)
                {
                    var info = new FileInfo(file);
                    if (info.Exists)
                    {
                        _sb.AppendLine(string.Format(" {0} {1} ({2})", info.Name, FileVersionInfo.GetVersionInfo(file).FormatReportString(),
                                                     info.Length));
                    }
                }
                _sb.AppendLine();
                _sb.AppendLine("Loaded native modules:");
                var process = Process.GetCurrentProcess();
                var processModuleCollection = process.Modules;
                // Modules loaded in the process, both managed and native, ordered by full path.
                foreach (var pm in processModuleCollection.Cast<ProcessModule>().OrderBy(pm => pm.FileName))
                {                                        
                    _sb.AppendLine(string.Format(" {0} {1}", pm.FileName, pm.FileVersionInfo.FormatReportString()));
                }
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("{0}.GetEnvironmentInfo_AddLibraryInfo", ClsName), ex);
            }
        }

        /// <summary>
        /// The default points to install.log beside the executing assembly. ZipAttachedFiles skips
        /// it if the file does not exist. Overrides can choose another log file.
        /// </summary>
        protected virtual AttachedFile GetInstallLogFile()
        {
            try
            {
                return new AttachedFile(Path.Combine(
                        Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                        "install.log"), null, false);
            }
            catch (Exception ex)
            {
                Logger.Error(string.Format("{0}.GetInstallLogFile", ClsName), ex);
                // Path errors are logged, and null is returned instead of throwing.
                return null;
            }
        }
    }
}
