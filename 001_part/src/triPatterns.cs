/*
 * Serializable spawn positions; Monster_AI reads one pattern per mole line attack.
 */
using UnityEngine;

[System.Serializable]
public class triPatterns
{
    public Vector3[] xyzPos;
}
