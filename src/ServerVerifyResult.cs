/*
 * Serializable containers for a server check result, a numeric code wrapping a url and version,
 * each with a Dump method that writes its fields to the Unity log.
 */
using UnityEngine;

[System.Serializable]
public class ServerVerifyData
{
    [SerializeField]
    public string url;
    [SerializeField]
    public float version;

    public ServerVerifyData()
    {

    }

    public void Dump()
    {
        Debug.Log("url:" + url);
        Debug.Log("version:" + version);
    }
}

[System.Serializable]
public class ServerVerifyContent
{
    [SerializeField]
    public int code;
    [SerializeField]
    public ServerVerifyData data;
    
    public ServerVerifyContent()
    {

    }

    public void Dump()
    {
        Debug.Log("code:" + code);
        // The nested fields are logged by the inner object, so they appear after the code.
        data.Dump();
    }
}
