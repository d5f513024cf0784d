/*
 * Serializable level settings: two counts, and five mole and five ball timers.
 */
using UnityEngine;

[System.Serializable]
public class levels
{
    public int sec, spawn;
    public int mole1, mole2, mole3, mole4, mole5; // mole timers
    public int ball1, ball2, ball3, ball4, ball5; // ball timers
}
