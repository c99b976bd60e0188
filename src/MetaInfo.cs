/*
 * A serializable holder for three strings, so Unity's serializer can read and write its public
 * fields.
 */
using System;

[Serializable]
public class MetaInfo
{
    public string rating;
    public string moregame;
    public string keyword;
}
