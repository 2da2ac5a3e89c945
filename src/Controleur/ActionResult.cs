/*
 * Outcome of one action: it starts as a failure with an empty name and message, ActionSucceed is
 * the only way IsSuccess becomes true, and nothing here sets it back.
 */
namespace TorvoLin.Controleur
{
    public class ActionResult
    {
        public string ActionName { get; set; }
        public bool IsSuccess { get; set; }
        public string Message { get; set; }

        public ActionResult()
        {
            ActionName = string.Empty;
            IsSuccess = false;
            Message = string.Empty;
        }

        public void ActionSucceed()
        {
            IsSuccess = true;
        }

        public void SetActionName(string actionName)
        {
            ActionName = actionName;
        }

        public void SetMessage(string message)
        {
            Message = message;
        }
    }
}
