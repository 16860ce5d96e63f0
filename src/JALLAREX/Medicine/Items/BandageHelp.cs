/*
 * Per-part offset and scale multiplier that Bandage applies to its preview.
 */
using UnityEngine;

namespace JALLAREX.Medicine.Items{
    public class BandageHelp : MonoBehaviour
{
    public Vector3 AdditionalPosition;
    public float BandageSize = 1f;
}
}
