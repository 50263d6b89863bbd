/*
 * Sends a dictionary as a JSON POST body, optionally AES-encrypted and Base64-encoded, and passes
 * the parsed JSON reply to a callback. Every post overload funnels into the full one, which builds
 * the body and calls HttpManager.Post. The reply handler tries several ways to decode the response
 * text before parsing it. process then inspects the "result" block, chooses what the callback
 * receives, and may resend the same request through a retry closure when the server reports status
 * 401.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Text;

public class JSON : HttpManager
{
    public delegate void CallbackJSON(HttpStatus httpStatus, JSONObject data);
    public delegate void CallbackJSONDetail(HttpStatus status, string text, string url, CallbackJSON callback);
    public static bool useEncrypt = true;
    public static Action<CallbackJSON> retryFunction;

    public static void post(string url, CallbackJSON callback, Aes.Type encryption, bool ableExceptionProc)
    {
        post(url, null, null, callback, encryption, ableExceptionProc);
    }

    public static void post(string url, Dictionary<string, object> paramData, CallbackJSON callback, Aes.Type encryption = Aes.Type.Default, bool ableExceptionProc = true)
    {
        post(url, paramData, null, callback, encryption, ableExceptionProc);
    }

    public static void post(string url, Dictionary<string, object> paramData, Dictionary<string, byte[]> paramBytes, CallbackJSON callback, Aes.Type encrypt, bool ableExceptionProc)
    {
        string jsonString = JSONObject.Serialize(paramData);
        // A null paramData serialises to the text "null", which is turned into an empty body. With
        // no encryption, that empty byte array makes HttpManager send a plain request to the bare
        // URL instead of a POST.
        if (jsonString == "null")
        {
            jsonString = string.Empty;
        }

        byte[] value = new byte[0];
        if (jsonString != string.Empty)
        {
            value = Encoding.UTF8.GetBytes(jsonString);
        }

        // When encryption applies, the body sent is the Base64 text of the AES output. If
        // encryption throws, the failure is only logged and the unencrypted bytes are sent.
        if (encrypt != Aes.Type.None && useEncrypt)
        {
            try
            {
                value = Encoding.UTF8.GetBytes(Convert.ToBase64String(Aes.Encrypt(value, encrypt)));
            }
            catch (Exception e)
            {
                Log.i(Log.Category.JSON, " Encrypt Failed. Encrypt " + encrypt + "\n" + e.Message);
            }
        }

        HttpManager.Post(url, value, delegate(HttpManager.HttpStatus status, byte[] receive)
        {
            if (status == HttpManager.HttpStatus.Ok)
            {
                int debugCode = 0;
                try
                {
                    byte[] t = null;

                    string convertedString = Encoding.UTF8.GetString(receive);
                    bool isAssignableBase64String = Util.IsValidBase64String(convertedString);

                    // Decoding falls through in order: AES with the Default type, then AES with
                    // Simple, then plain Base64. If none works, or the text is not valid Base64,
                    // the raw text is parsed as it is. debugCode records which step was reached,
                    // from 1 to 4.
                    try
                    {
                        if (!isAssignableBase64String) throw new Exception();

                        if (!Aes.Decrypt(Convert.FromBase64String(convertedString), Aes.Type.Default, out t))
                        {
                            throw new Exception();
                        }

                        convertedString = Encoding.UTF8.GetString(t);
                        debugCode = 1;
                    }
                    catch
                    {
                        try
                        {
                            if (!isAssignableBase64String) throw new Exception();

                            if (!Aes.Decrypt(Convert.FromBase64String(convertedString), Aes.Type.Simple, out t))
                            {
                                throw new Exception();
                            }
                            convertedString = Encoding.UTF8.GetString(t);
                            debugCode = 2;
                        }
                        catch
                        {
                            try
                            {
                                if (!isAssignableBase64String) throw new Exception();

                                convertedString = Util.Base64Decode(convertedString, Encoding.UTF8);
                                debugCode = 3;
                            }
                            catch
                            {
                                debugCode = 4;
                            }
                        }
                    }

                    JSONObject resultObject = new JSONObject(convertedString);
                    // Each retry closure resends the request with exactly the same arguments, so a
                    // retry repeats the encryption and can itself lead to another retry on a
                    // further 401.
                    process(status, resultObject, url, callback, ableExceptionProc, () =>
                    {
                        post(url, paramData, paramBytes, callback, encrypt, ableExceptionProc);
                    });
                }
                catch (Exception)
                {
                    // Any exception while decoding or parsing the reply is reported to process as
                    // HttpStatus.Unknown with no data.
                    process(HttpStatus.Unknown, null, url, callback, ableExceptionProc, () =>
                    {
                        post(url, paramData, paramBytes, callback, encrypt, ableExceptionProc);
                    });
                }
            }
            else
            {
                process(status, null, url, callback, ableExceptionProc, () =>
                {
                    post(url, paramData, paramBytes, callback, encrypt, ableExceptionProc);
                }
              );
            }
        }
        );
    }

    /// <summary>
    /// The callback is skipped when the status is not Ok and ableExceptionProc is false. Otherwise
    /// null data gives Unknown with null, and a reply without "result", or one from
    /// Config.URL_VERSION_CHECK, is passed whole. A successful result also passes the whole reply.
    /// A failed result with status 401 calls the retryFunction parameter, not the static field of
    /// that name; any other failure passes only the "result" object with the original status.
    /// </summary>
    private static void process(HttpStatus status, JSONObject data, string url, CallbackJSON callback, bool ableExceptionProc, System.Action retryFunction)
    {
        if (status == HttpStatus.Ok || ableExceptionProc)
        {
            try
            {
                if (data != null)
                {
                    if (data.Get("result") != null && url != Config.URL_VERSION_CHECK)
                    {
                        var result = data.GetJSONObject("result");
                        bool isSuccess = CheckResult(result);
                        int m_status = result.GetInt("status");

                        if (isSuccess && data.Get("entities") != null)
                        {
                            // The "entities" value may be an object or a list, so both readings
                            // are tried. Each non-null element goes through checkData, which
                            // returns false only for null.
                            var o = data.GetJSONObject("entities");
                            if (o != null)
                            {
                                JSON.checkData(o);
                            }

                            var l = data.GetJSONList("entities");
                            if (l != null)
                            {
                                for (int i = 0; i < l.Count; ++i)
                                {
                                    if (l[i] != null)
                                    {
                                        JSON.checkData(l[i]);
                                    }
                                }
                            }

                            callback(status, data);
                        }
                        else
                        {
                            if (m_status == 401 && retryFunction != null)
                            {
                                retryFunction();
                            }
                            else
                            {
                                callback(status, result);
                            }
                        }
                    }
                    else
                    {
                        callback(status, data);
                    }
                }
                else
                {
                    callback(HttpStatus.Unknown, null);
                }
            }
            catch (Exception)
            {
                // An exception from any step above, including from the callback itself, leads to a
                // call with HttpStatus.Unknown and null.
                callback(HttpStatus.Unknown, null);
            }
        }
    }

    private static bool userDummyData = false;
    #region base method
    private static bool checkData(JSONObject data)
    {
        if (data == null)
        {
            return false;
        }
        return true;
    }

    #endregion

    /// <summary>
    /// Reads "success", which is false when absent. As a side effect it copies "timeStamp" into
    /// Timef.timestamp when present. An error message is taken from the error object's "message" or
    /// from the first entry of an error string list.
    /// </summary>
    private static bool CheckResult(JSONObject result)
    {
        bool success = true;
        string errorMessage = string.Empty;

        if (result.Get("timeStamp") != null)
        {
            Timef.timestamp = result.GetLong("timeStamp");
        }

        int status = result.GetInt("status", 404);
        success = result.GetBoolean("success", false);

        if (result.Get("error") != null)
        {
            string em = string.Empty;
            if (result.GetJSONObject("error") != null)
            {
                em = result.GetJSONObject("error").GetString("message");
            }
            else if (result.GetStringList("error") != null)
            {
                var el = result.GetStringList("error");
                if (el.Count > 0)
                {
                    em = el[0];
                }
            }
            errorMessage = em;
        }

        return success;
    }
}
