namespace Torritix.Services.SupportAssist.Persistence.Helpers
{
    /// <summary>
    /// Client of the product's web API; the notification module calls none of its members.
    /// </summary>
    public class WebApiClient : IWebApiClient
    {
    }
}
