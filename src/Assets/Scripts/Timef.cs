/*
 * Converts between DateTime and millisecond timestamps with an adjustable offset, so the clock can
 * be synced to an outside time. Setting timestamp rewrites timeSyncPrefix, and afterwards
 * timestamp and time report local elapsed time added to that value.
 */
using System;

public class Timef {
    public static long timeSyncPrefix = -62135629200000L;

    public static DateTime ToDateTime(double timestamp) {
        // Negative seconds are clamped to the epoch.
        timestamp = timestamp >= 0 ? timestamp : 0;
        return new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(timestamp);
    }

    public static long ToTimestamp(DateTime time) {
        return (time.Ticks / TimeSpan.TicksPerMillisecond) + timeSyncPrefix;
    }

    public static DateTime time {
        get {
            return ToDateTime(((DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) + timeSyncPrefix) / 1000.0);
        }
    }
    
    public static long timestamp {
        get {
            return ((DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) + timeSyncPrefix);
        }
        set {
            // Example: setting the value V when local time is T ms makes the prefix V minus T. A
            // read 500 ms later returns V + 500.
            timeSyncPrefix = -((DateTime.Now.Ticks) / TimeSpan.TicksPerMillisecond) + value;
        }
    }
}
