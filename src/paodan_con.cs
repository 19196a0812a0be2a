/*
 * Drives a fired shell. It records where it started, and on the owner's client it copies the
 * tank's paid weapon type. On contact with anything but its own weapon, the owner applies a hit,
 * bomb or nuke effect by type, passing the distance travelled. The shell is destroyed on contact
 * or after 9 seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class paodan_con : MonoBehaviour
{
    public Vector3 org_pos;
    public float dis;

    public weapon_con weapon_con;

    public int type;

    public int weapon_paid_type;

    public virtual IEnumerator Start()
    {
        org_pos = transform.position;
        // Only the owning client reads weapon_paid_type, because only it applies effects.
        if (weapon_con.networkView_cache.isMine)
        {
            weapon_paid_type = weapon_con.tank_con.weapon_paid_type;
        }
        yield return new WaitForSeconds(9);
        UnityEngine.Object.Destroy(gameObject);

    }

    public virtual void Update()
    {
    }

    public virtual void OnTriggerEnter(Collider other)
    {
        // Contact with the firing weapon's own object is ignored. Any other contact removes the
        // shell on every client, and a type other than 0, 1 or 2 removes it with no effect.
        if (other.gameObject != weapon_con.gameObject)
        {

            if (weapon_con.networkView_cache.isMine)
            {
                dis = Vector3.Distance(transform.position, org_pos);
                if (type == 0)
                {
                    weapon_con.do_hit_effect(transform.position, other, dis, weapon_paid_type);
                } else if (type == 1)
                {
                    weapon_con.do_bomb_effect(transform.position, other, dis, weapon_paid_type);
                } else if (type == 2)
                {
                    weapon_con.do_nuke_effect(transform.position, other, dis, weapon_paid_type);
                }
            }
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
