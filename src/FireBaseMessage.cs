/*
 * Subscribes to Firebase Cloud Messaging events at startup and writes each received registration
 * token, and the sender of each incoming message, to the Unity log.
 */
using UnityEngine;
using Firebase.Messaging;
using Firebase.Analytics;

public class FireBaseMessage : MonoBehaviour 
{

	void Start () 
    {
        // If subscribing throws, the exception is swallowed and only an analytics event records
        // the failure.
        try
        {
            FirebaseMessaging.TokenReceived += OnTokenReceived;
            FirebaseMessaging.MessageReceived += OnMessageReceived;
        }
        catch (System.Exception)
        {
            FirebaseAnalytics.LogEvent("FireBaseMessage Init Error");
        }
	}

	void Update () 
	{
	}

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token) 
    {
        Debug.Log("Received Registration Token: " + token.Token);
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e) 
    {
        Debug.Log("Received a new message from: " + e.Message.From);
    }
}
