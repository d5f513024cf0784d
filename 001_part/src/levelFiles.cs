/*
 * Serializable holder for an init file name and two phase file names.
 */
using UnityEngine;

[System.Serializable]
public class levelFiles
{
    public string initFile;
    public string phase_1;
    public string phase_2;
}
