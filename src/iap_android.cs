/*
 * Empty component; none of its Unity callbacks do anything.
 */
using UnityEngine;

[System.Serializable]
public class iap_android : MonoBehaviour
{

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void Main()
    {
    }
}
