// Stands in for Particle Playground's laser preset: keeps its colour, draws nothing.
using UnityEngine;

public class PlaygroundPresetLaserC : MonoBehaviour
{
    public Gradient laserColor;
}
