/************ Optional backup information ************/
[System.Serializable]
public class BackupInfo
{
    public string startapp;

    public string unityads;
}
