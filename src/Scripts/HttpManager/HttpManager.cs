/*
 * Sends HTTP requests one at a time through Unity's WWW class and hands the status and response
 * bytes to a callback. The static Post and Get methods add a HttpQueue entry and call doRequest,
 * which starts the download coroutine only when nothing is loading. When a download ends it clears
 * the loading flag and calls doRequest again to take the next entry. Once the queue is empty the
 * manager destroys its GameObject and clears the singleton, so the next request builds a fresh
 * one.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System;

public class HttpManager : MonoBehaviour
{
    private static string cookieInfo = string.Empty;

    /// <summary>
    /// Timeout in milliseconds. Elapsed time is DateTime ticks divided by 10000, since one tick is
    /// 100 ns, so 40000 means 40 seconds.
    /// </summary>
    public const int HttpTimeout = 40000;
    public const string TAG = "HttpManager";
    #region Singleton
    private static HttpManager m_instance;
    public static HttpManager Instance
    {
        get
        {
            // The instance is created lazily and kept across scene loads so queued requests
            // survive them. AddComponent already runs Awake, which calls _init, and the m_isInit
            // guard stops the second _init call from replacing the queue.
            if (m_instance == null)
            {
                m_instance = new GameObject(TAG).AddComponent<HttpManager>();
                GameObject.DontDestroyOnLoad(m_instance);
                m_instance._init();
            }

            return m_instance;
        }
    }
    #endregion

    private Queue<HttpQueue> m_downloadQueue;
    private HttpQueue m_currentQueue;
    private bool m_isLoading;
    private bool m_isInit;

    /// <summary>
    /// One pending request: the URL, the method, a body given as raw bytes or a string dictionary,
    /// and the callback. loadTime is set when the download starts and is the base for the timeout
    /// check.
    /// </summary>
    class HttpQueue
    {
        string m_url;
        Method m_method;
        CallbackByte m_callBackByte;
        CallbackString m_callBackString;
        Dictionary<string, string> m_param;
        Dictionary<string, byte[]> m_paramBytes;
        byte[] m_bytes;

        public long loadTime;
        public DateTime createTime;

        public HttpQueue(string url, byte[] param, Method method, CallbackByte callback)
        {
            m_url = url;
            m_bytes = param;
            m_method = method;
            m_callBackByte = callback;
            createTime = System.DateTime.Now;
            loadTime = 0;
        }

        public HttpQueue(string url, Dictionary<string, string> param, Method method, CallbackByte callback)
        {
            m_url = url;
            m_param = param;
            m_method = method;
            m_callBackByte = callback;
            createTime = System.DateTime.Now;
            loadTime = 0;
        }

        public string url
        {
            get
            {
                return m_url;
            }
        }

        public Method Method
        {
            get
            {
                return m_method;
            }
        }

        public CallbackByte callBackByte
        {
            get
            {
                return m_callBackByte;
            }
        }

        public CallbackString callBackString
        {
            get
            {
                return m_callBackString;
            }
        }

        public Dictionary<string, string> param
        {
            get
            {
                return m_param;
            }
        }

        public Dictionary<string, byte[]> paramBytes
        {
            get { return m_paramBytes; }
        }

        public byte[] bytes
        {
            get { return m_bytes; }
        }
    }

    public enum Method
    {
        Get,
        Post
    }

    /// <summary>
    /// Unknown and Timeout are not HTTP codes. They are local values used when the error text holds
    /// no recognised code, or when the request ran past HttpTimeout.
    /// </summary>
    public enum HttpStatus
    {
        Ok = 200,
        BadRequest = 400,
        Forbidden = 403,
        NotFound = 404,
        ServerException = 500,
        Unknown = 9999,
        Timeout = 10000,
    }

    public delegate void CallbackByte(HttpStatus status, byte[] data);
    public delegate void CallbackString(HttpStatus status, string data);

    public static void Post(string url, byte[] data, CallbackByte callback)
    {
        Instance.Enqueue(new HttpQueue(url, data, Method.Post, callback));
        Instance.doRequest();
    }

    public static void Post(string url, Dictionary<string, string> param, CallbackByte callback)
    {
        Instance.Enqueue(new HttpQueue(url, param, Method.Post, callback));
        Instance.doRequest();
    }

    public static void Get(string url, Dictionary<string, string> param, CallbackByte callback)
    {
        Instance.Enqueue(new HttpQueue(url, param, Method.Get, callback));
        Instance.doRequest();
    }

    protected virtual Hashtable GetHeader()
    {
        Hashtable m_header = new Hashtable();
        m_header.Add("Content-Type", "application/json");

        return m_header;
    }

    private void Enqueue(HttpQueue httpQueue)
    {
        m_downloadQueue.Enqueue(httpQueue);
    }

    /// <summary>
    /// Setting the flag also calls Loading.Enable or Loading.Disable with TAG, so the indicator
    /// stays in step with whether a download is running.
    /// </summary>
    private bool isLoading
    {
        get { return m_isLoading; }
        set
        {
            if (value)
            {
                Loading.Enable(TAG);
            }
            else
            {
                Loading.Disable(TAG);
            }
            m_isLoading = value;
        }
    }

    /// <summary>
    /// Starts at most one download. While one is running this returns at once, and the queued entry
    /// waits until _download calls back in here on completion.
    /// </summary>
    private void doRequest()
    {
        lock (this)
        {
            if (isLoading)
            {
                return;
            }
            if (m_downloadQueue.Count > 0)
            {
                m_currentQueue = m_downloadQueue.Dequeue();
                StartCoroutine(_download(m_currentQueue));
            }
            else
            {
                GameObject.Destroy(gameObject);
                m_instance = null;
            }
        }
    }

    private IEnumerator _download(HttpQueue queue)
    {
        queue.loadTime = (System.DateTime.Now.Ticks / 10000);
        string url = queue.url;

        isLoading = true;

        HttpStatus status = HttpStatus.Ok;
        WWW download = null;

        // Request choice: non-empty raw bytes are posted with GetHeader, and an empty byte array
        // becomes a plain request to the bare URL. A dictionary for Get is encoded by WWWForm and
        // appended after "?", while for Post the form data is sent with GetHeader.
        if (queue.param != null || queue.paramBytes != null || queue.bytes != null)
        {
            WWWForm wwwForm = new WWWForm();

            if (queue.paramBytes != null)
            {
                foreach (var param in queue.paramBytes)
                {
                    wwwForm.AddBinaryData(param.Key, param.Value);
                }
            }

            if (queue.param != null)
            {

                foreach (var param in queue.param)
                {
                    wwwForm.AddField(param.Key, param.Value);
                }
            }

            if (queue.bytes != null)
            {
                if (queue.bytes.Length == 0)
                {
                    download = new WWW(url);
                }
                else
                {
                    download = new WWW(url, queue.bytes, GetHeader());
                }
            }
            else
            {
                Log.i(Log.Category.Http, "[HttpManager->_download] queue:" + queue + " wwwForm.data : " + wwwForm.data + " Header : " + GetHeader());
                download = queue.Method == Method.Get ? new WWW(url + "?" + System.Text.Encoding.UTF8.GetString(wwwForm.data)) : new WWW(url, wwwForm.data, GetHeader());
            }
        }
        else
        {
            download = new WWW(url, null, GetHeader());
        }

        bool isTimeout = false;
        long now = 0;
        // Polls once per frame. When more than HttpTimeout ms have passed since loadTime, the
        // download is disposed and the loop ends with isTimeout set.
        while (!isTimeout && !download.isDone)
        {
            now = (System.DateTime.Now.Ticks / 10000);
            if (now - queue.loadTime > HttpTimeout)
            {
                download.Dispose();
                isTimeout = true;
            }
            yield return null;
        }
        
        bool error = false;
        if (isTimeout || download.error != null)
        {
            error = true;

            // The status comes from searching the error text for a code, checked in the order 404,
            // 400, 403, 500. For example, an error text "404 Not Found" yields NotFound. A timeout
            // uses the text "Unknown", which holds no code, so it falls through to Timeout; any
            // other unmatched error becomes Unknown.
            string errStr = isTimeout ? HttpStatus.Unknown.ToString() : download.error.ToString();
            if (errStr.Contains(((int)HttpStatus.NotFound).ToString()))
            {
                status = HttpStatus.NotFound;
            }
            else if (errStr.Contains(((int)HttpStatus.BadRequest).ToString()))
            {
                status = HttpStatus.BadRequest;
            }
            else if (errStr.Contains(((int)HttpStatus.Forbidden).ToString()))
            {
                status = HttpStatus.Forbidden;
            }
            else if (errStr.Contains(((int)HttpStatus.ServerException).ToString()))
            {
                status = HttpStatus.ServerException;
            }
            else if (isTimeout)
            {
                status = HttpStatus.Timeout;
            }
            else
            {
                status = HttpStatus.Unknown;
            }
        }

        object data = null;
        // The callback runs even on error, with the mapped status and null data. The HttpQueue
        // constructors set only the byte callback, so requests from Post and Get take this branch.
        if (queue.callBackByte != null)
        {
            if (!error)
            {
                data = download.bytes;
            }
            
            queue.callBackByte(status, (byte[])data);
        }
        else if (queue.callBackString != null)
        {
            if (!error)
            {
                data = download.text;
            }

            queue.callBackString(status, (string)data);
        }

        download.Dispose();

        // The flag must be cleared before doRequest, which returns early while isLoading is true;
        // otherwise the next queued request would never start.
        isLoading = false;

        doRequest();
    }

    private void _init()
    {
        if (!m_isInit)
        {
            m_isInit = true;
            m_downloadQueue = new Queue<HttpQueue>();
        }
    }

    void Awake()
    {
        _init();
    }

    #region common log
    public static void log(string prefix, string type, string log)
    {
    }
    #endregion
}
