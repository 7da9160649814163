/*
 * Plain data: a paid flag with a URL to return to.
 */
namespace Library.Domain.Models;

public class PurchaseUrl
{
    public bool Paid { get; set; }
    public string ReturnUrl { get; set; }
}
