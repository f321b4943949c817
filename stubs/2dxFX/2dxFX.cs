// Stand-in for the 2dxFX sprite shader effects: plain components that hold the effect values; nothing is drawn.
using UnityEngine;

public class _2dxFX_Additive : MonoBehaviour { public float _Alpha = 1f; }

public class _2dxFX_Liquify : MonoBehaviour { public float Heat = 1f; public float TurnToLiquid; }
