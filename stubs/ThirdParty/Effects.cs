// Stand-ins for the third-party effects that the scenes use (Detonator, RepeatedExplosion, and
// Unity's standard-asset WaterSimple): not their code; they only switch on and off.
using UnityEngine;

public class Detonator : MonoBehaviour
{
}

public class RepeatedExplosion : MonoBehaviour
{
}

public class WaterSimple : MonoBehaviour
{
}
