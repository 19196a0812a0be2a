/*
 * On Start, copies the world position and rotation of each child, in child order, into static
 * arrays that other code can read by index.
 */
using UnityEngine;

[System.Serializable]
public class pos_manager : MonoBehaviour {
	
	public Transform[] pos_all;
	public static Vector3[] pos;
	public static Quaternion[] rot;
	public void Start(){
		pos_all=new Transform[transform.childCount];
		pos=new Vector3[pos_all.Length];
		rot=new Quaternion[pos_all.Length];
		int i;
		i=0;
		foreach(Transform t in transform){
			pos_all[i]=t;
			pos[i]=pos_all[i].position;
			rot[i]=pos_all[i].rotation;
			i++;
		}
	}
}
