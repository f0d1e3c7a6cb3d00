/*
 * A serializable group of placement entries, with a freshDay, a group number and a refresh rate
 * that defaults to 1.
 */
using System;
using System.Collections.Generic;
using RawData;
using UnityEngine;

[Serializable]
public class PlaceConfig
{
    [SerializeField]
    public int freshDay;
    [SerializeField]
    public int group;
    [SerializeField]
    public float refreashRate = 1;
    public List<PlaceItemConfig> list;
}
