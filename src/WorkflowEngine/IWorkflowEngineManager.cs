namespace Torritix.Services.SupportAssist.WorkflowEngine
{
    /// <summary>
    /// Workflow engine of the service; the notification module calls none of its members.
    /// </summary>
    public interface IWorkflowEngineManager
    {
    }
}
