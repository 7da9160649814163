using System;

namespace Library.Logic.Subscriptions.Events
{
    /// <summary>
    /// Raised when the number of drops left to the user changes.
    /// </summary>
    public class DropsChangedEvent : EventArgs
    {
        public int AvailableDrops { get; }

        public DropsChangedEvent(int availableDrops)
        {
            AvailableDrops = availableDrops;
        }
    }
}
