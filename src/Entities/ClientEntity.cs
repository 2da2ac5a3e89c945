using System.Diagnostics.CodeAnalysis;

namespace TorvoLin.Entities;


/// <summary>
/// Links one client across the company, GPCom and Zenremex identifiers.
/// </summary>
public class ClientEntity
{
    public int ID { get; set; }
    public int SocieteId { get; set; }
    public int GPComId { get; set; }
    public int ZenremexId { get; set; }
    
    public SocieteEntity? Societe { get; set; }
}
