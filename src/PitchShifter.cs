/*
 * At Start, gives the audio source a random pitch within pitchRange.
 */
using System;
using MeltaRa.Utillities;
using UnityEngine;

public class PitchShifter : MonoBehaviour
{
    public Range pitchRange;
    public AudioSource src;

    // Use this for initialization
    private void Start()
    {
        src.pitch = UnityEngine.Random.Range(pitchRange.Min, pitchRange.Max);
    }
}
