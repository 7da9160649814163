namespace Library.Api.Users.Requests
{
    /// <summary>
    /// Without an email the server signs in an unregistered user kept by the hardware id.
    /// </summary>
    public class LoginRequest
    {
        public string HardwareId { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public UtmParameters Utm { get; set; }
    }
}
