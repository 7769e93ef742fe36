using UnityEngine;
using System.Collections.Generic;

public class PsRecyclerHandler : MonoBehaviour {

	public GameObject[] psPool;								//particle objects, each switched off by its ParticleSystemAutoDisable

	private List<GameObject> usedOrder;						//the pool, the one used longest ago first

	void Start () {
		usedOrder = new List<GameObject>(psPool);
	}

	//Places an inactive particle object, else the one used longest ago, and switches it on.
	public void spawnPS(Vector3 position, Vector3 rotation) {
		GameObject ps = System.Array.Find(psPool, p => !p.activeSelf);
		if (ps == null) {
			ps = usedOrder[0];
		}
		usedOrder.Remove(ps);
		usedOrder.Add(ps);

		ps.transform.position = position;
		ps.transform.eulerAngles = rotation;
		ps.SetActive(true);
	}
}
