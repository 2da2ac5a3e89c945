/*
 * Fallback controller that performs no work and returns a single result, not marked successful,
 * stating that no action matches the one the source application requested.
 */
using Microsoft.VisualBasic;
using System.Collections.Generic;
using System.Text.Json;

namespace TorvoLin.Controleur;

internal class DefaultController : ActionController
{
    public DefaultController() : base(string.Empty) { }

    public override ICollection<ActionResult> DoAction()
    {
        return new List<ActionResult> { 
            new ActionResult() { 
                ActionName = "Action non trouvée", 
                Message = "Aucune action ne correspond à celle demandée par l'application source !" 
            } 
        };
    }

}
