/************ Api information ************/
[System.Serializable]
public class ApiInfo
{
    /// <summary>
    /// Each section is its own serializable class, nested through a field.
    /// </summary>
    public GameInfo info;

    public AdmobInfo admob;

    public BackupInfo backup;

    public MetaInfo meta;
}
