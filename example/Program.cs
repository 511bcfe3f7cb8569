/*
 * Runs one notification command from the command line and returns an exit code. Main needs at
 * least a data folder and a command name, and stores the folder in FactoryConstant. It then builds
 * the Unity container, keeps it in NotificationUnityResolver and resolves the
 * INotificationManager. Last, it matches the command and its argument to one manager call, and
 * prints the usage for anything it doesn't match.
 */
namespace Torritix.Services.SupportAssist.Notification.Example
{
    using Torritix.Services.SupportAssist.DataAccessLayer;
    using Torritix.Services.SupportAssist.DomainModel;
    using Torritix.Services.SupportAssist.FactoryHelper;
    using Unity;
    using System;

    /// <summary>
    /// Does the hosting service's part: sets the data folder, stores the container in
    /// NotificationUnityResolver, resolves INotificationManager and runs one command.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Runs one command.
        /// </summary>
        /// <param name="args">Data folder, command and its argument.</param>
        /// <returns>0, or 1 after printing the usage.</returns>
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                return Usage();
            }

            // This must come before any data call, because DataAccess opens and creates its
            // database in this folder.
            FactoryConstant.DataFolderPath = args[0];
            NotificationUnityResolver.UnityContainer = UnityContainerFactory.CreateUnityContainer();
            INotificationManager notificationManager = NotificationUnityResolver.UnityContainer.Resolve<INotificationManager>();
            // The argument is null when only the folder and command are given, so the guarded
            // cases below fail and fall to default. For example, "delete abc" fails TryParse and
            // prints the usage.
            string argument = args.Length > 2 ? args[2] : null;
            switch (args[1])
            {
                case "push" when argument != null:
                    // PCDRNAME is optional and becomes an empty string when it is missing.
                    notificationManager.PushNotification(argument, args.Length > 3 ? args[3] : "");
                    break;
                case "delete" when int.TryParse(argument, out int queueId):
                    notificationManager.DeleteNotification(queueId);
                    break;
                case "delete-name" when argument != null:
                    notificationManager.DeleteNotification(argument);
                    break;
                case "session":
                    notificationManager.ShowNotificationsOnSessionChange();
                    break;
                // The ID is parsed as a long here, to match GetNotificationQueueById(long), while
                // delete parses an int.
                case "restart" when long.TryParse(argument, out long queueId):
                    NotificationModel model = NotificationUnityResolver.UnityContainer.Resolve<IDataAccess>().GetNotificationQueueById(queueId);
                    // An unknown queue ID returns null, which gives exit code 1 without printing
                    // the usage.
                    if (model == null)
                    {
                        Console.WriteLine("No queue entry " + queueId);
                        return 1;
                    }
                    notificationManager.ShowNotificationsOnRestart(model);
                    break;
                case "uninstall":
                    notificationManager.DeleteNotificationWhileUninstall();
                    break;
                case "appx":
                    Console.WriteLine(notificationManager.IsAppxExist());
                    break;
                default:
                    return Usage();
            }
            return 0;
        }

        /// <summary>
        /// Prints the usage.
        /// </summary>
        /// <returns>1</returns>
        private static int Usage()
        {
            Console.WriteLine("usage: <data folder> push TYPE [PCDRNAME] | delete QUEUEID | delete-name NAME | session | restart QUEUEID | uninstall | appx");
            return 1;
        }
    }
}
