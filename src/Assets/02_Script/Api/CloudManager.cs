// The game's own cloud save manager (its source was missing): backs up and restores the exported
// user record through the cloud service (CloudStorage).
using System;

public class CloudManager
{
    private static CloudManager s_instance;
    public static CloudManager Instance
    {
        get
        {
            if (s_instance == null)
                s_instance = new CloudManager();
            return s_instance;
        }
    }

    private bool m_isInited = false;

    public void init()
    {
        m_isInited = true;
    }

    public void SaveData(string data, Action<bool, string> callback)
    {
        if (!m_isInited)
        {
            callback(false, "Cloud is not ready.");
            return;
        }
        CloudStorage.Save(data, callback);
    }

    public void LoadData(Action<bool, string> callback)
    {
        if (!m_isInited)
        {
            callback(false, "Cloud is not ready.");
            return;
        }
        CloudStorage.Load(callback);
    }
}
