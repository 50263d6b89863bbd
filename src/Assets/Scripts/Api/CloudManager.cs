// The game's own cloud save manager: backs up and restores the exported
// user record through the cloud service (CloudStorage).
using System;

public class CloudManager
{
    private static CloudManager s_instance;
    /// <summary>
    /// Created on first access and kept from then on.
    /// </summary>
    public static CloudManager Instance
    {
        get
        {
            if (s_instance == null)
                s_instance = new CloudManager();
            return s_instance;
        }
    }

    // the cloud service keeps its data on this machine: there is no sign-in to start
    public void init()
    {
    }

    /// <summary>
    /// The callback gets a success flag and a string, both passed straight from CloudStorage.
    /// </summary>
    public void SaveData(string data, Action<bool, string> callback)
    {
        CloudStorage.Save(data, callback);
    }

    public void LoadData(Action<bool, string> callback)
    {
        CloudStorage.Load(callback);
    }
}
