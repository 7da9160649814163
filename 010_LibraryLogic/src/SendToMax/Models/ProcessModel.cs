namespace Library.Logic.SendToMax.Models
{
    /// <summary>
    /// A running editor process that items can be sent to; filled by the program's send-to-editor service.
    /// </summary>
    public class ProcessModel
    {
    }
}
