using Microsoft.AspNet.SignalR;

namespace SignalRChat
{
    /// <summary>
    /// The hub that long jobs (database update, salary posting) report their progress through to the page that started them.
    /// </summary>
    public class ProgressHub : Hub
    {
    }
}
