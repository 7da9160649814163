/*
 * Visibility flag with a change event, plus asynchronous calls to make the target visible or to
 * collapse it.
 */
using System;
using System.Threading.Tasks;

namespace Library.Logic.SendToMax
{
    public interface ISendToMaxVisibilityProvider
    {
        bool IsSendToMaxVisible { get; }
        event EventHandler SendToMaxVisibleChanged;
        Task VisibleAsync();
        Task CollapseAsync();
    }
}
