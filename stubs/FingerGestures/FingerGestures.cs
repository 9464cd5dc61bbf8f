// Replacement for FingerGestures: the input component that the game switches on and off.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
}
