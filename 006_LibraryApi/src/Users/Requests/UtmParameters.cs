namespace Library.Api.Users.Requests
{
    /// <summary>
    /// Campaign tags the user came with.
    /// </summary>
    public class UtmParameters
    {
        public string Source { get; set; }
        public string Medium { get; set; }
        public string Campaign { get; set; }
        public string Content { get; set; }
        public string Term { get; set; }
    }
}
