// Stand-in for SE Natural Bloom & Dirty Lens, SSAO Pro and Amplify Motion: the camera effect components (only enabled is used).
using UnityEngine;

public class SENaturalBloomAndDirtyLens : MonoBehaviour { }

public class SENBDLMainCube : MonoBehaviour { }

public class SSAOPro : MonoBehaviour { }

public class AmplifyMotionEffectBase : MonoBehaviour { }

public class AmplifyMotionEffect : AmplifyMotionEffectBase { }
