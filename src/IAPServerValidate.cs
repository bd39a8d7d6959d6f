/*
 * Sends an order id and signature to a validation server as a GET request from a coroutine, and
 * reports the outcome to one registered callback. Awake publishes the component as Instance.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;

public class IAPServerValidate : MonoBehaviour
{
    static IAPServerValidate instance = null;
    public static IAPServerValidate Instance
    {
        get
        {
            return instance;
        }
    }
    public string ServerUrl = "http://mt.validate-server.example:8080/order?"; //	测试地址
    ServerValidateCallback serverValidateCallback = null;


    // Use this for initialization
    void Awake () {
        instance = this;
    }

    public void SetServerCallback(ServerValidateCallback callback)
    {

        this.serverValidateCallback = callback;
    }

    public void StartServerValidate(string orderId,string signature)
    {
        // ServerUrl must end where the query string starts, since "order=" is appended to it
        // directly.
        string url = ServerUrl + "order=" + orderId + "&sign=" + signature;
        
        StartCoroutine(IESendGet(url));
    }


    IEnumerator IESendGet(string url)
    {
        WWW getData = new WWW(url);
        yield return getData;
        // The callback's first argument is true on a request error, with the error text, and false
        // on success, with the response body; when no callback is set, the result is dropped.
        if (getData.error != null)
        {

 
            if (serverValidateCallback!=null)
            {
                serverValidateCallback.Invoke(true, getData.error);
            }
        }
        else
        {

            if (serverValidateCallback != null)
            {
                serverValidateCallback.Invoke(false,getData.text);
            }      
        }
    }   
}
