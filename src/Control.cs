/*
 * A serializable data holder of five integer fields, editable in the inspector.
 */
using UnityEngine;


[System.Serializable]
public class Control
{
    public int x1, x2, x3, x4, x5;
}
