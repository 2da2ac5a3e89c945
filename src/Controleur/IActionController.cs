/*
 * Contract for controllers that run one action and return its list of results.
 */
namespace TorvoLin.Controleur
{
    public interface IActionController
    {
        ICollection<ActionResult> DoAction();
    }
}
