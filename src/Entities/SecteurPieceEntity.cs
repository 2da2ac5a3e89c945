/*
 * Has the same fields as CorrespondanceEntity, under its own type name.
 */
namespace TorvoLin.Entities;

public class SecteurPieceEntity : CorrespondanceEntity
{
}
