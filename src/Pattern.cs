/*
 * Holds grid settings and a prefab reference; assigning Prefab raises OnPrefabChanged when a
 * handler is attached. gridRect defaults to 960 by 640, centred on the origin.
 */
using System;
using UnityEngine;

public class Pattern : MonoBehaviour
{

    public int gridresolution = 50;
    public Rect gridRect = new Rect(-480f, -320f, 960f, 640f);
    public Rect bounds = new Rect();
    protected UnityEngine.Object prefab;

    public SimpleDelegate OnPrefabChanged;

    public Pattern()
    {

    }

    public UnityEngine.Object Prefab
    {
        get { return prefab; }
        set
        {
            prefab = value;

            if (OnPrefabChanged != null) { OnPrefabChanged(); }
        }
    }
}
