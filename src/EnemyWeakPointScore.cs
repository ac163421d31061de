/*
 * Per-hit-box score, coin and damage values, read by EnemyBodyTakeDamage.
 */
using UnityEngine;

public class EnemyWeakPointScore : MonoBehaviour
{
    public int basePoints;
    public bool headHitBox;
    public string weakPointLabel;
    public int coin = 1;
    public int damageMultiplier = 1;
}
