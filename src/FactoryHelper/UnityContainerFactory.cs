namespace Torritix.Services.SupportAssist.FactoryHelper
{
    using Torritix.Services.SupportAssist.DataAccessLayer;
    using Torritix.Services.SupportAssist.Notification;
    using Torritix.Services.SupportAssist.Persistence.Helpers;
    using Torritix.Services.SupportAssist.SupportAssistInfrastructure;
    using Torritix.Services.SupportAssist.UtilityFiles;
    using Unity;

    /// <summary>
    /// Builds the Unity container that the notification module resolves its services from.
    /// </summary>
    public static class UnityContainerFactory
    {
        /// <summary>
        /// Creates the container with every service registered to its class.
        /// </summary>
        /// <returns>The container.</returns>
        public static IUnityContainer CreateUnityContainer()
        {
            IUnityContainer container = new UnityContainer();
            container.RegisterType<IDataAccess, DataAccess>();
            container.RegisterType<IServiceWindowLauncher, ServiceWindowLauncher>();
            container.RegisterType<ILaunchProcessArguments, LaunchProcessArguments>();
            container.RegisterType<IWebApiClient, WebApiClient>();
            container.RegisterType<ISupportAssistHelper, SupportAssistHelper>();
            container.RegisterType<INotificationManager, NotificationManager>();
            return container;
        }
    }
}
