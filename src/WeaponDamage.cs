/*
 * Carries a hitbox's damage amount and owner player index, as filled in by SetInfo.
 */
using UnityEngine;
using System.Collections;

public class WeaponDamage : MonoBehaviour
{
    private float damage;
    private int playerIndex;

    public float GetDamage { get { return damage; } }
    public int GetPlayerIndex { get { return playerIndex; } }

    public void SetInfo(int playerIndex, float damage, float destroyTime = 0f)
    {
        this.playerIndex = playerIndex;
        this.damage = damage;

        // A positive destroyTime removes this GameObject after that many seconds. The default of
        // 0, or a negative value, leaves it alive.
        if(destroyTime > 0)
        {
            this.StartCoroutine(this.SelfDestroy(destroyTime));
        }
    }

    protected virtual IEnumerator SelfDestroy(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        GameObject.Destroy(this.gameObject);
    }
}
