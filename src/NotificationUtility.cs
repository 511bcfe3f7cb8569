/*
 * Static helpers for the notification code. They write click-feed rows to a tab-separated text
 * file, resolve display strings from the resource class by property name, ask a signed helper
 * executable whether the user can be notified now, and pick warranty-expiry messages by days left.
 * GenerateClickFeedFileFromCore builds one row per log entry and hands the batch to
 * WriteCoreClickFeedData, which appends to ClickFeed.txt and can rename it with a timestamp.
 * HandleDynamicResourceMsgs and BaseNotification both resolve text through GetResourceStringValue,
 * which returns an empty string rather than throwing.
 */
namespace Torritix.Services.SupportAssist.Notification
{
    using Torritix.Services.SupportAssist.DomainModel;
    using Torritix.Services.SupportAssist.FactoryHelper;
    using Torritix.Services.SupportAssist.Logger;
    using Torritix.Services.SupportAssist.SecurityUtility;
    using Torritix.Services.SupportAssist.SupportAssistShared.Resources;
    using Torritix.Services.SupportAssist.UtilityFiles;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Management;
    using System.Reflection;
    using System.Text;
    using System.Threading;

    public static class NotificationUtility
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetLogger(typeof(NotificationUtility));

        /// <summary>
        /// Enum to hold user notification state.
        /// </summary>
        public enum UserNotificationState
        {
            /// <summary>
            /// QUNS_NOT_PRESENT = 1
            /// </summary>
            NotPresent = 1,

            /// <summary>
            /// QUNS_BUSY = 2
            /// </summary>
            Busy,

            /// <summary>
            /// QUNS_RUNNING_D3D_FULL_SCREEN = 3
            /// </summary>
            RunningDirect3dFullScreen,

            /// <summary>
            /// QUNS_PRESENTATION_MODE = 4
            /// </summary>
            PresentationMode,

            /// <summary>
            /// QUNS_ACCEPTS_NOTIFICATIONS = 5
            /// </summary>
            AcceptsNotifications,

            /// <summary>
            /// QUNS_QUIET_TIME = 6
            /// </summary>
            QuietTime,

            /// <summary>
            /// QUNS_APP = 7
            /// </summary>
            App
        }

        /// <summary>
        /// Adding Click feed from core
        /// </summary>
        /// <param name="clickFeedLogs">Click feed logs</param>
        public static void GenerateClickFeedFileFromCore(List<ClickFeedLogs> clickFeedLogs, DeviceDetails deviceDetails, Warranty warrantyDetails)
        {
            Logger.Info("BEGIN : Generate ClickFeed flie from core");
            StringBuilder brClickFeedData = new StringBuilder();

            try
            {
                // All three inputs must be non-null; otherwise nothing is written and only a log
                // line records it. An empty list builds an empty string, which
                // WriteCoreClickFeedData rejects without creating the file.
                if (deviceDetails != null && warrantyDetails != null && clickFeedLogs != null)
                {
                    foreach (ClickFeedLogs clickFeed in clickFeedLogs)
                    {
                        // A newline goes between rows; WriteLine ends the last one, so a
                        // multi-row batch leaves no blank line in the file.
                        if (brClickFeedData.Length > 0)
                        {
                            brClickFeedData.Append(Environment.NewLine);
                        }

                        // Fourteen tab-separated columns in the order of the file header. Device
                        // fields go through GetProperValues, so blanks become Unknown. The
                        // timestamp is the current UTC time with milliseconds, taken per row.
                        // Page, section, details and session id come from the log entry unchanged.
                        brClickFeedData.Append(string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}\t{12}\t{13}",
                            GetProperValues(deviceDetails.ServiceTag),
                            GetProperValues(deviceDetails.Model),
                            DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
                            GetProperValues(deviceDetails.Version),
                            clickFeed.page,
                            clickFeed.pageSection,
                            clickFeed.details1,
                            clickFeed.details2,
                            GetProperValues(deviceDetails.OperatingSystem),
                            GetProperValues(deviceDetails.ServicePack),
                            GetProperValues(string.Format("{0} {1}", deviceDetails.EditionID, deviceDetails.OSArchitecture)),
                            GetProperValues(warrantyDetails.ExpiryDate.ToString(), warrantyDetails),
                            GetProperValues(warrantyDetails.DisplayName),
                            clickFeed.sessionid));
                    }
                    // Passing false keeps appending to ClickFeed.txt instead of renaming it.
                    WriteCoreClickFeedData(brClickFeedData.ToString(), false);
                }
                else
                {
                    Logger.Info("Could not get device details and warranty details, hence not writing the click feed file from core");
                }

                Logger.Info("END : Generate ClickFeed flie from core");
            }
            catch (Exception ex)
            {
                Logger.Error("Exception occured while Generate ClickFeed flie from core : " + ex?.ToString());
            }
        }

        /// <summary>
        /// Returns the value to be written to the click feed file.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>"Unknown" for an empty value, the warranty end date when warranty details are given, otherwise the value itself.</returns>
        private static string GetProperValues(string value, Warranty warrantyDetails = null)
        {
            // Blank or whitespace input becomes Unknown, whether or not warranty details are
            // given.
            string notAvailable = "Unknown";
            if (string.IsNullOrWhiteSpace(value))
            {
                return notAvailable;
            }

            if (warrantyDetails == null)
            {
                return value;
            }

            // When warranty details are given, the passed value only matters for the blank check.
            // The result is ExpiryDate formatted yyyy-MM-dd in invariant culture.
            return warrantyDetails.ExpiryDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Add data to clickfeed file. Click event information will be captured in txt file with Tab 
        /// seperated values.
        /// </summary>
        /// <param name="clickFeedData"></param>
        public static bool WriteCoreClickFeedData(string clickFeedData, bool isApplicationClose)
        {
            try
            {
                // Null or empty data writes nothing and returns false, so no header is created
                // either.
                if (string.IsNullOrEmpty(clickFeedData))
                {
                    return false;
                }

                string fileLocationPath = FactoryConstant.ClickFeedLogFilePath;
                string logPath = Path.Combine(fileLocationPath, "ClickFeed.txt");

                // Existence is checked before opening because opening in Append mode creates the
                // file. This check alone decides whether the header is written.
                bool isFileExist = File.Exists(logPath);

                // FileShare.ReadWrite lets other readers and writers keep the file open while this
                // append runs.
                using (StreamWriter txtFile = new StreamWriter(new FileStream(logPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)))
                {
                    if (!isFileExist)
                    {
                        // The header goes only into a newly created file.
                        txtFile.Write(string.Format("{0}{1}",
                                    "service_tag\tplatform\tutc_timestamp\tfull_version_number\tpage\tpage_section\tdetails1\tdetails2\tos\tos_service_pack\tos_type\twarranty_end_date\tEntitlement\tsession_id",
                                     Environment.NewLine));
                    }
                    // WriteLine ends every batch with a newline, so the next append starts on a
                    // fresh line.
                    txtFile.WriteLine(clickFeedData);
                    txtFile.Close();
                }

                // On application close the file is renamed with a timestamp down to microseconds.
                // The next write then creates a new ClickFeed.txt with a fresh header.
                if (isApplicationClose)
                {
                    //Rename the file Name
                    string fileName = Path.Combine(fileLocationPath, "ClickFeed_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-ffffff", CultureInfo.InvariantCulture) + ".txt");
                    if (File.Exists(logPath))
                    {
                        // An existing file with the same name is deleted first, because File.Move
                        // does not overwrite.
                        if (File.Exists(fileName))
                        {
                            File.Delete(fileName);
                        }
                        File.Move(logPath, fileName);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("NotificationUtility:WriteCoreClickFeedData- " + ex.Message);
                // Any I/O failure returns false after logging. Rows already written stay in the
                // file.
                return false;
            }
        }

        /// <summary>
        /// Calls the resource and return the string value
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns>Returns the value</returns>
        public static string GetResourceStringValue(string propertyName)
        {
            try
            {
                // A null or empty name gives an empty string without touching the resource class.
                if (string.IsNullOrEmpty(propertyName))
                {
                    return string.Empty;
                }

                //Set the Culture to GUI to show notifications
                SupportAssistClient.Culture = Thread.CurrentThread.CurrentCulture;

                //Call the Property
                PropertyInfo property = typeof(SupportAssistClient).GetProperty(propertyName);
                // Looks up a public property on the resource class by exact, case-sensitive name.
                // An unknown name gives an empty string.
                if (property == null)
                {
                    return string.Empty;
                }
                // The property is read with a null target, as a static member. A null value throws
                // here and ends in the catch, which gives an empty string.
                return property.GetValue(null, null).ToString();
            }
            catch (Exception ex)
            {
                Logger.Error("CommonUtility:GetResourceStringValue- " + ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Check to see if system is accepting notifications or not.
        /// </summary>
        /// <returns>Return true if system accepts notifications</returns>
        [ExcludeFromCodeCoverage]
        public static bool IsSystemAcceptsNotifications()
        {
            // Defaults to accepting, so an unsigned helper or unexpected output lets notifications
            // through.
            bool isSystemAcceptingNotification = true; //default value
            ILaunchProcessArguments launchProcessArguments = new LaunchProcessArguments();
            // The helper in the application's base directory is run only if its signature and
            // subject check passes.
            if (CertificateUtility.ValidateCertificateSignatureAndSubject(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SupportAssistAppWire.exe")))
            {
                ServiceWindowLauncher serviceWindowLauncher = new ServiceWindowLauncher();
                launchProcessArguments.ExePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SupportAssistAppWire.exe");
                // Runs the helper with the State argument. Its standard output is read back into
                // Output and compared by enum name.
                launchProcessArguments.Arguments = " State";
                serviceWindowLauncher.LaunchProcessAndReadStdOutput(launchProcessArguments);
                Logger.Debug("Output value from LaunchProcessAndReadStdOutput method: " + launchProcessArguments.Output);
                Logger.Info("User Notification State: " + launchProcessArguments.Output + ".");
                // Output must equal an enum name exactly, such as Busy. AcceptsNotifications,
                // QuietTime, App and any other text all count as accepting.
                bool isNotAccepting = launchProcessArguments.Output == UserNotificationState.NotPresent.ToString() ||
                   launchProcessArguments.Output == UserNotificationState.Busy.ToString() ||
                   launchProcessArguments.Output == UserNotificationState.RunningDirect3dFullScreen.ToString() ||
                   launchProcessArguments.Output == UserNotificationState.PresentationMode.ToString();

                if (isNotAccepting)
                {
                    isSystemAcceptingNotification = false;
                }
            }
            return isSystemAcceptingNotification;
        }

        /// <summary>
        /// Handle Dynamic Resource Messages 
        /// </summary>
        /// <param name="notificationInfo"></param>
        /// <param name="NoOfDaysToExpiry"></param>
        /// <returns></returns>
        public static NotificationModel HandleDynamicResourceMsgs(NotificationModel notificationInfo, int NoOfDaysToExpiry)
        {
            try
            {
                // Days 6 to 45 use the general title and days 2 to 5 a short-notice title, both
                // with the day count in the description. Days 1 and 0 use fixed texts. Above 45 or
                // below 0, the default case leaves TitleId and DescriptionID unchanged.
                switch (NoOfDaysToExpiry)
                {
                    case int n when (n <= 45 && n > 5):
                        notificationInfo.TitleId = GetResourceStringValue("WarrantyStatus_Title");
                        // For example, 30 days fills {0} of the WarrantyStatus_Description text
                        // with "30".
                        notificationInfo.DescriptionID = String.Format(NotificationUtility.GetResourceStringValue("WarrantyStatus_Description"), NoOfDaysToExpiry.ToString());
                        break;

                    case int n when (n <= 5 && n > 1):
                        notificationInfo.TitleId = GetResourceStringValue("WarrantyStatus_5Days_Title");
                        notificationInfo.DescriptionID = String.Format(NotificationUtility.GetResourceStringValue("WarrantyStatus_Description"), NoOfDaysToExpiry.ToString());
                        break;
                    case 1:
                        notificationInfo.TitleId = GetResourceStringValue("WarrantyStatus_1Day_Title");
                        notificationInfo.DescriptionID = GetResourceStringValue("WarrantyStatus_1Day_Description");
                        break;
                    case 0:
                        notificationInfo.TitleId = GetResourceStringValue("WarrantyStatus_0Day_Title");
                        notificationInfo.DescriptionID = GetResourceStringValue("WarrantyStatus_0Day_Description");
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(String.Format("Exception occurred while Handling the Dynamic Resource Messages : {0}", ex.Message));
            }
            // Returns the same instance. If resolving fails partway, the fields already set stay
            // changed.
            return notificationInfo;
        }
    }
}
