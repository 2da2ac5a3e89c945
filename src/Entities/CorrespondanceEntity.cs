/*
 * Entity that pairs a nullable origin string with an integer correspondence value, tied to a
 * Societe by SocieteId, with ID inherited from BaseEntity.
 */
using System.ComponentModel.DataAnnotations;

namespace TorvoLin.Entities;

public class CorrespondanceEntity : BaseEntity
{
    public int SocieteId { get; set; }
    public SocieteEntity? Societe { get; set; }
    public string? ValOrigine { get; set; }
    public int ValCorrespondance { get; set; }
}
