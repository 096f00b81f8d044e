namespace Eir.GUI
{
    /// <summary>
    /// A message for the user, shown by the main window as it arrives.
    /// </summary>
    public class NotificationVM
    {
        public enum EType
        {
            Information,
            Error
        }

        public NotificationVM(EType type, string message)
        {
            Type = type;
            Message = message;
        }

        public EType Type { get; }
        public string Message { get; }
    }
}
