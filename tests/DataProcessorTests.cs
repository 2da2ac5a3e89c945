/*
 * Checks that DataProcessorFactory picks the processor from the payload's own format, that the XML
 * and JSON processors turn the same two clients into one Data model, that text in neither format
 * is rejected, and that DefaultController answers with a single failed result. The two payloads
 * hold the same values, so one theory checks both against the same expectations.
 */
using TorvoLin.Controleur;
using TorvoLin.Datas;
using TorvoLin.Factory.DataProcessor;
using Xunit;

namespace TorvoLin.Tests;

public class DataProcessorTests
{
    /// <summary>
    /// The first client fills every nested part (bank, one order with delivery, financing and two
    /// lines, and an intervention), while the second has only id, company and name, so a sparse
    /// client is covered too. Hyphenated names such as code-postal are expected on members without
    /// the hyphen, such as codepostal.
    /// </summary>
    public const string XmlPayload = """
        <data>
          <client>
            <id>101</id>
            <societe_id>7</societe_id>
            <nom>Durand</nom>
            <prenom>Elise</prenom>
            <civilite>Mme</civilite>
            <adresse>3 rue des Lilas</adresse>
            <code-postal>69003</code-postal>
            <ville>Lyon</ville>
            <pays>France</pays>
            <tel>0611223344</tel>
            <commercial>Martin</commercial>
            <banque><nom>Banque Rhone</nom><adresse>1 place Bellecour</adresse></banque>
            <famille-client>Particulier</famille-client>
            <commande>
              <id>5001</id>
              <date-creation>12/03/2026 10:15:00</date-creation>
              <livraison><nom>Durand</nom><adresse>5 rue du Port</adresse><code-postal>69002</code-postal><ville>Lyon</ville><pays>France</pays></livraison>
              <financement><nom-banque>Credit Sud</nom-banque><credit>1000.00</credit><taux-effectif-global>4.5</taux-effectif-global><nombre-mois>24</nombre-mois><mensualite>45.50</mensualite><acompte>200.00</acompte></financement>
              <ligne><code-article>POMPE01</code-article><libelle>Pompe</libelle><quantite>1</quantite><total-ht>1000.00</total-ht><montant-tva>200.00</montant-tva></ligne>
              <ligne><code-article>POSE</code-article><libelle>Pose</libelle><quantite>2</quantite><total-ht>100.00</total-ht><montant-tva>10.00</montant-tva></ligne>
            </commande>
            <intervention><nom-poseur>Bernard</nom-poseur><nom-type-intervention>installation</nom-type-intervention><creneau>AM</creneau><date-intervention>20/03/2026 08:30:00</date-intervention></intervention>
          </client>
          <client><id>102</id><societe_id>7</societe_id><nom>Petit</nom></client>
        </data>
        """;

    /// <summary>
    /// Every value here is a JSON string, numbers included, and the model keeps them as text:
    /// "1000.00" comes back as "1000.00", trailing zeros and all. The commande and ligne values are
    /// arrays even where the XML has a single element.
    /// </summary>
    public const string JsonPayload = """
        {"data": {"client": [
          {"id": "101", "societe_id": "7", "nom": "Durand", "prenom": "Elise", "civilite": "Mme",
           "adresse": "3 rue des Lilas", "code-postal": "69003", "ville": "Lyon", "pays": "France",
           "tel": "0611223344", "commercial": "Martin",
           "banque": {"nom": "Banque Rhone", "adresse": "1 place Bellecour"},
           "famille-client": "Particulier",
           "commande": [{
             "id": "5001", "date-creation": "12/03/2026 10:15:00",
             "livraison": {"nom": "Durand", "adresse": "5 rue du Port", "code-postal": "69002", "ville": "Lyon", "pays": "France"},
             "financement": {"nom-banque": "Credit Sud", "credit": "1000.00", "taux-effectif-global": "4.5", "nombre-mois": "24", "mensualite": "45.50", "acompte": "200.00"},
             "ligne": [
               {"code-article": "POMPE01", "libelle": "Pompe", "quantite": "1", "total-ht": "1000.00", "montant-tva": "200.00"},
               {"code-article": "POSE", "libelle": "Pose", "quantite": "2", "total-ht": "100.00", "montant-tva": "10.00"}
             ]}],
           "intervention": {"nom-poseur": "Bernard", "nom-type-intervention": "installation", "creneau": "AM", "date-intervention": "20/03/2026 08:30:00"}},
          {"id": "102", "societe_id": "7", "nom": "Petit"}
        ]}}
        """;

    [Theory]
    [InlineData(XmlPayload, typeof(XmlDataProcessor))]
    [InlineData(JsonPayload, typeof(JsonDataProcessor))]
    public void LePayloadDevientLeModele(string payload, Type processorType)
    {
        // Only the raw payload reaches the factory, so it must work out the format from the
        // content alone.
        IDataProcessor processor = new DataProcessorFactory(payload).CreateDataProcessor();
        Data data = processor.GetDataObject();

        Assert.IsType(processorType, processor);
        Assert.NotNull(data.client);
        Assert.Equal(2, data.client.Count);

        Client client = data.client[0];
        // Comparing whole arrays reports the first differing position; banque?.nom turns a missing
        // bank into a failed comparison rather than a NullReferenceException.
        Assert.Equal(["101", "7", "Durand", "Elise", "69003", "Martin", "Particulier", "Banque Rhone"],
            [client.id, client.societe_id, client.nom, client.prenom, client.codepostal, client.commercial, client.familleclient, client.banque?.nom]);

        // Assert.Single both requires exactly one order and returns it, whether it came from one
        // XML element or a one-item JSON array.
        Commande commande = Assert.Single(client.commande!);
        Assert.Equal(["5001", "12/03/2026 10:15:00", "69002", "5 rue du Port"],
            [commande.id, commande.datecreation, commande.livraison?.codepostal, commande.livraison?.adresse]);
        // Financement members are PascalCase, unlike the rest of the model, so this also checks
        // that taux-effectif-global lands on TauxEffectifGlobal.
        Financement financement = commande.financement!;
        Assert.Equal(["Credit Sud", "1000.00", "4.5", "24", "45.50", "200.00"],
            [financement.NomBanque, financement.Credit, financement.TauxEffectifGlobal, financement.NombreMois, financement.Mensualite, financement.Acompte]);
        Assert.Equal(2, commande.ligne!.Count);
        // Index 1 must be the POSE line, so the lines must keep their payload order.
        Assert.Equal(["POSE", "Pose", "2", "100.00", "10.00"],
            [commande.ligne[1].codearticle, commande.ligne[1].libelle, commande.ligne[1].quantite, commande.ligne[1].totalht, commande.ligne[1].montanttva]);

        Intervention intervention = client.intervention!;
        Assert.Equal(["Bernard", "installation", "AM", "20/03/2026 08:30:00"],
            [intervention.nomposeur, intervention.nomtypeintervention, intervention.creneau, intervention.dateintervention]);

        // The sparse second client must still be read and keep its place in the list.
        Assert.Equal("Petit", data.client[1].nom);
    }

    [Fact]
    public void UnContenuNiXmlNiJsonEstRefuse()
    {
        var factory = new DataProcessorFactory("client Durand, commande 5001");

        // The constructor must not throw; only CreateDataProcessor does. The French message is
        // compared exactly, so rewording it breaks this test.
        var ex = Assert.Throws<ArgumentException>(factory.CreateDataProcessor);
        Assert.Equal("Le format de données transmis n'est pas pris en charge !", ex.Message);
    }

    [Fact]
    public void LeControleurParDefautNeTrouveAucuneAction()
    {
        // DoAction returns a collection, and Assert.Single requires it to hold exactly one result.
        ActionResult result = Assert.Single(new DefaultController().DoAction());

        Assert.False(result.IsSuccess);
        Assert.Equal("Action non trouvée", result.ActionName);
    }
}
