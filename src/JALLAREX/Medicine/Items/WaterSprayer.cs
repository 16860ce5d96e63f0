/*
 * Behaves exactly like Iodine and adds no members of its own.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace JALLAREX.Medicine.Items{
    public class WaterSprayer : Iodine
    {
    }
}
