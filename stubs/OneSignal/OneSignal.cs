// Stand-in for the OneSignal Unity SDK: init and ids complete at once, and the host can open a notification.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    private static OSInFocusDisplayOption displayType = OSInFocusDisplayOption.InAppAlert;
    private static NotificationOpened openedHandler;
    private static IdsAvailableCallback pendingIds;
    private static bool started;
    private static string playerId;
    private static string pushToken;

    public static OSInFocusDisplayOption inFocusDisplayType
    {
        get => displayType;
        set
        {
            displayType = value;
            Console.WriteLine("[OneSignal] inFocusDisplayType " + value);
        }
    }

    public class Builder
    {
        private readonly string appId;
        private NotificationOpened opened;

        internal Builder(string appId)
        {
            this.appId = appId;
        }

        public Builder HandleNotificationOpened(NotificationOpened handler)
        {
            opened = handler;
            return this;
        }

        /// <summary>
        /// Starts the SDK with fresh ids and answers an IdsAvailable call made before.
        /// </summary>
        public void EndInit()
        {
            Console.WriteLine("[OneSignal] EndInit " + appId);
            openedHandler = opened;
            started = true;
            playerId = Guid.NewGuid().ToString();
            pushToken = Guid.NewGuid().ToString("N");
            if (pendingIds != null)
            {
                IdsAvailable(pendingIds);
            }
        }
    }

    public static Builder StartInit(string appId) => new Builder(appId);

    /// <summary>
    /// Before EndInit the callback is kept, and EndInit answers it.
    /// </summary>
    public static void IdsAvailable(IdsAvailableCallback callback)
    {
        if (!started)
        {
            pendingIds = callback;
            return;
        }

        pendingIds = null;
        Console.WriteLine("[OneSignal] IdsAvailable " + playerId + " " + pushToken);
        callback?.Invoke(playerId, pushToken);
    }

    /// <summary>
    /// For the host: the user opens a notification carrying this data; ignored before EndInit.
    /// </summary>
    public static void OpenNotification(Dictionary<string, object> additionalData)
    {
        IEnumerable<string> pairs = (additionalData ?? new Dictionary<string, object>())
            .Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture));
        Console.WriteLine("[OneSignal] OpenNotification {" + string.Join(", ", pairs) + "}" + (started ? "" : " ignored: not started"));
        if (!started)
        {
            return;
        }

        OSNotificationOpenedResult result = new OSNotificationOpenedResult
        {
            notification = new OSNotification
            {
                payload = new OSNotificationPayload { additionalData = additionalData }
            }
        };
        openedHandler?.Invoke(result);
    }
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationPayload
{
    public Dictionary<string, object> additionalData;
}
