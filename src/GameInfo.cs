using System;

/// <summary>
/// Plain data holder. Public fields let Unity's serializers read and write them.
/// </summary>
[Serializable]
public class GameInfo
{
    public string store;

    public string name;

    public string package;

    public string version;

    public string version_code;

    public string analytics;

    public string sender_id;

    public string onesignal_id;

    public string facebook_name;

    public string facebook_token;

    public string status;

    public Control control;
}
