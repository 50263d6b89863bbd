/*
 * Holds one process-wide switch and callback for reporting a failed integrity check on a protected
 * value. SetCallback turns checking on, and the base class's GetValue consults bEnable before
 * verifying and calls NotifyFalsification on a mismatch.
 */
namespace CytaVan
{
    internal static class NotifyEvent
    {
        // 체크 여부...
        public static bool bEnable = false;

        // 값의 훼손을 알림...
        public delegate void CallbackFalsificationNotify();
        public static event CallbackFalsificationNotify CallbackFalsificationNotifyHandler = null;

        // 값의 훼손을 알림...
        public static void NotifyFalsification()
        {
            // Reporting is silently skipped when no handler is set.
            if (CallbackFalsificationNotifyHandler != null)
            {
                CallbackFalsificationNotifyHandler();
            }
        }

        // 콜백 설정...
        public static void SetCallback(CallbackFalsificationNotify callback)
        {
            // Assigns the handler rather than adding one, so a second call replaces the first.
            // Checking stays enabled even if the callback passed is null.
            bEnable = true;
            CallbackFalsificationNotifyHandler = callback;
        }
    }
}
