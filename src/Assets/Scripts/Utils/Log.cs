/*
 * Prefixes each log message with a category tag. Info messages always go out as warnings. Error
 * messages go out only when a PlayerPrefs switch for their category is not turned off.
 */
using UnityEngine;

public class Log {
    public enum Category {
        Default,
        JSON,
        JSONCommand,
        JSONObject,
		Http,
		HttpResponse,
        Loading,
        Dialog,
    };

	public static void i(Category category, object message) {
        Debug.LogWarning("[" + category + "] " + message);
	}

    public static void i(object category, object message) {
        Debug.LogWarning("[" + category + "] " + message);
    }

    public static void i(object message) {
        i(Category.Default, message);
    }

    public static void e(Category category, object message) {
        // The key is "LOG" plus the category name, for example "LOGHttp". When the key is absent
        // it defaults to 1, so storing 0 silences that category's errors.
        if(PlayerPrefs.GetInt("LOG" + category, 1) == 1) {
            Debug.LogError("[" + category + "] " + message);
        }
    }

    public static void e(object message) {
        e(Category.Default, message);
    }
}
