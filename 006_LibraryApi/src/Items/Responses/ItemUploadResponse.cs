namespace Library.Api.Items.Responses
{
    /// <summary>
    /// The upload routes answer with a text status ("ok" or "error") instead of the Response
    /// envelope.
    /// </summary>
    public class ItemUploadResponse
    {
        public string Status { get; set; }
        public ItemResponse Result { get; set; }
        public string Error { get; set; }
    }
}
