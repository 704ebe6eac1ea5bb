// Stand-in for the night-vision image effect: a plain behaviour.
namespace UnityEngine;

public class NightVision : MonoBehaviour { }
