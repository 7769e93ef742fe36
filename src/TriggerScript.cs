using UnityEngine;

public class TriggerScript : MonoBehaviour {

	public bool enemyFound = false;							//true once the dash attack has found an enemy
	public GameObject enemyGO;								//the enemy's collider object that was found

	private Collider2D attackCollider;						//the trigger, on only while attacking

	void Start () {
		attackCollider = GetComponent<Collider2D>();
		attackCollider.enabled = false;
	}

	//Faces the trigger the way of dir and watches for an enemy while attacking.
	public void setIsAttacking(bool isAttacking, int dir) {
		if (isAttacking) {
			transform.localScale = new Vector3(dir, 1f, 1f);
		} else {
			enemyFound = false;
		}
		attackCollider.enabled = isAttacking;
	}

	void OnTriggerEnter2D (Collider2D iCollider) {
		if (iCollider.transform.parent != null && iCollider.transform.parent.gameObject.GetComponent<EnemyScript>() != null) {
			enemyGO = iCollider.gameObject;
			enemyFound = true;
		}
	}
}
