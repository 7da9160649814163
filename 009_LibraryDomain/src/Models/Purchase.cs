/*
 * Plain data: which item was bought, by string ID, and when.
 */
using System;

namespace Library.Domain.Models;

public class Purchase
{
    public string ItemId { get; set; }
    public DateTime CreatedAt { get; set; }
}
