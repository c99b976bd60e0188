/************ Admob information ************/
[System.Serializable]
public class AdmobInfo
{
    /// <summary>
    /// Public fields, so the serializable class can fill each string.
    /// </summary>
    public string banner;

    public string interstitial;

    public string rewarded;
}
