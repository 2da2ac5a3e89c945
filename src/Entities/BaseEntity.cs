/*
 * Base type giving entities an integer ID that any caller can read and set.
 */
namespace TorvoLin.Entities;

public class BaseEntity
{
    public int ID { get; set; }
}
