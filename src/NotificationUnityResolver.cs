namespace Torritix.Services.SupportAssist.Notification
{
    using Unity;

    /// <summary>
    /// This class is used to expose the unity container object
    /// </summary>
    public class NotificationUnityResolver
    {
        /// <summary>
        /// UnityContainer property. 
        /// This is used to store the UnityContainer object returned by UnityContainerFactory.
        /// </summary>
        public static IUnityContainer UnityContainer { get; set; }
    }
}
