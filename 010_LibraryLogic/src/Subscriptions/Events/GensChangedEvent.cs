using System;

namespace Library.Logic.Subscriptions.Events
{
    /// <summary>
    /// Raised when the number of generations left to the user changes.
    /// </summary>
    public class GensChangedEvent : EventArgs
    {
        public int AvailableGens { get; }

        public GensChangedEvent(int availableGens)
        {
            AvailableGens = availableGens;
        }
    }
}
