/*
 * Flat property bag with no behaviour or validation. Text values are nullable strings, numbers and
 * dates are value types that start at zero or DateTime.MinValue, and the flags are set explicitly
 * to false. Code and TypePiece are declared non-nullable but still start as null, so they must be
 * assigned before the object is used or stored. Many amounts come in pairs, a plain name and one
 * ending in E or F, held as separate values with nothing here keeping them consistent.
 */
using System;

namespace TorvoLin.Entities.GP
{
    public class TPieceVentePied
    {
        public string? Adresse { get; set; } 

        public string? AdresseLiv { get; set; } 

        /// <summary>
        /// short, so values up to 32767 fit, while MoisPaye beside it is kept as text.
        /// </summary>
        public short AnneePaye { get; set; } 

        /// <summary>
        /// Explicit false matches the bool default; it states the initial value rather than
        /// changing it.
        /// </summary>
        public bool ANouveau { get; set; } = false;

        public bool BlnConfirmee { get; set; } = false;

        public bool BlnEncaissable { get; set; } = false;

        public bool BlnEncaisse { get; set; } = false;

        public double BrutHt { get; set; } 

        public double BrutHtE { get; set; } 

        /// <summary>
        /// null! only silences the nullable warning; a fresh instance still holds null here.
        /// </summary>
        public string Code { get; set; } = null!;

        public string? CodeAssurance { get; set; } 

        public int CodeClient { get; set; } 

        public string? CodeJourn { get; set; } 

        public string? CodeLiv { get; set; } 

        public int CodeVendeur { get; set; }

        public string? CompteClient { get; set; } 

        public string? Contact { get; set; } 

        public short Creneau { get; set; } 

        /// <summary>
        /// Unset dates stay DateTime.MinValue rather than null, so a missing date cannot be told
        /// apart from that value.
        /// </summary>
        public DateTime DateLiv { get; set; } 

        public DateTime DatePiece { get; set; } 

        public DateTime DatePose { get; set; } 

        public DateTime Echeance { get; set; } 

        public bool Edite { get; set; } = false;

        /// <summary>
        /// byte holds only 0 to 255; an unchecked cast of 300 would wrap to 44.
        /// </summary>
        public byte Etat { get; set; } 

        public bool Euro { get; set; } = false;

        public string? HeurePassage { get; set; } 

        public int IdAssistante { get; set; } 

        public int IdCatCompta1 { get; set; } 

        public int IdCatCompta2 { get; set; } 

        public int IdCatCompta3 { get; set; } 

        public int IdCatCompta4 { get; set; } 

        public int IdClientAdresse { get; set; } 

        public int IdClientMateriel { get; set; } 

        public int IdDepot { get; set; } 

        public int IdOrigineAffaire { get; set; } 

        public int IdPied { get; set; } 

        public int IdSecteur { get; set; } 

        public int IdTechnicien { get; set; } 

        public int IdTechnicien2 { get; set; } 

        public int IdTechnicien3 { get; set; } 

        public int IdTechnicien4 { get; set; } 

        public int IdTechnicien5 { get; set; } 

        public int IdTelePro { get; set; } 

        public int IdTransporteur { get; set; } 

        public int IdTypeIntervention { get; set; } 

        public string? LibelleAffaire { get; set; } 

        public double MargeE { get; set; } 

        public double MargeF { get; set; } 

        public bool Masque { get; set; } = false;

        public string? Memo { get; set; } 

        public string? ModeReglt { get; set; } 

        public string? MoisPaye { get; set; } 

        public bool Mouvemente { get; set; } = false;

        public double MtantSoumisE { get; set; } 

        public double MtantSoumisF { get; set; } 

        public double NbColis { get; set; } 

        public double NetHt { get; set; } 

        public double NetHtE { get; set; } 

        public double NetTTC { get; set; } 

        public double NetTTCE { get; set; } 

        public byte NivTarif { get; set; } 

        public string? NomClient { get; set; } 

        public string? NomClientLiv { get; set; } 

        public string? NumPiece { get; set; } 

        public string? Origine { get; set; } 

        public string? Pays { get; set; } 

        public string? PaysLiv { get; set; } 

        public double Poids { get; set; } 

        public double PrixPlancher { get; set; } 

        public double PxCatalogueE { get; set; } 

        public double PxCatalogueF { get; set; } 

        public bool RP { get; set; } = false;

        public byte SelConstat { get; set; } 

        public string? Solde { get; set; } 

        public double SoldePiece { get; set; } 

        public double TauxEuro { get; set; } 

        public int TiersOrigine { get; set; } 

        public double TotReglt { get; set; } 

        public double TotRegltE { get; set; } 

        public double TotRem { get; set; } 

        public double TotRemE { get; set; } 

        public double TotTva { get; set; } 

        public double TotTvaE { get; set; } 

        /// <summary>
        /// float, unlike most amounts here, so it keeps only about seven significant digits.
        /// </summary>
        public float TotUT { get; set; } 

        public bool TTC { get; set; } = false;

        public double TvaMontant1 { get; set; } 

        public double TvaMontant2 { get; set; } 

        public double TvaMontant3 { get; set; } 

        public double TvaMontant4 { get; set; } 

        /// <summary>
        /// The four rates are float while the matching TvaMontant amounts are double; a rate such
        /// as 19.6 is inexact in float and reads back as 19.6000003814697 once widened to double.
        /// </summary>
        public float TvaTaux1 { get; set; } 

        public float TvaTaux2 { get; set; } 

        public float TvaTaux3 { get; set; } 

        public float TvaTaux4 { get; set; } 

        public string? Type { get; set; } 

        /// <summary>
        /// Same as Code: non-nullable in type only, so it must be assigned explicitly.
        /// </summary>
        public string TypePiece { get; set; } = null!;

        public double ValTechniqueE { get; set; } 

        public string? Ville { get; set; } 

        public string? VilleLiv { get; set; } 

        public double Volume { get; set; } 
    }
}
