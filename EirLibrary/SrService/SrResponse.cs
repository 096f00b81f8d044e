namespace EirLibrary.SrService
{
    /// <summary>
    /// SrService's reply to a request.
    /// </summary>
    public class SrResponse
    {
        public enum EStatusCode
        {
            Success,
            SessionNotStarted,
            WillStartAtBoot,
            Error
        }

        public EStatusCode StatusCode { get; set; }
    }
}
