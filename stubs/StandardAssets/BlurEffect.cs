// Stand-in for Unity Standard Assets' BlurEffect image effect: the game only switches it on and off; nothing is rendered.
using UnityEngine;

public class BlurEffect : MonoBehaviour { }
