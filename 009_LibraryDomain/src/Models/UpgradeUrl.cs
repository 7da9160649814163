/*
 * Plain data holding only the URL to return to after an upgrade.
 */
namespace Library.Domain.Models;

public class UpgradeUrl
{
    public string ReturnUrl { get; set; }
}
