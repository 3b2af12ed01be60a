/*
 * Stores one Level value in a ScriptableObject asset.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelSO : ScriptableObject
{
    public Level level;
}
