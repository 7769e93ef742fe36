/*
 * Drives a laser's LWFSprite. It idles, plays ShootStart and then loops ShootLoop when a
 * Player-tagged collider enters, and returns to Idle while the player is dead.
 */
using UnityEngine;

public class LaserScript : MonoBehaviour {
	
	public LWFSprite	laserLwf;
	
	static int num = 0;
	
	// Use this for initialization
	void Start () {
		laserLwf.PlayAnimation("Idle", LWFAnimationClipType.Loop, 0);
	}
	
	// Update is called once per frame
	void Update () {
		if (Player.playerDead) {
			Debug.Log(num);
			num++;
			// PlayAnimation clears the current clip, so Idle restarts from its first frame every
			// frame this holds.
			laserLwf.PlayAnimation("Idle", LWFAnimationClipType.Loop, 0);
		}
	}
	
	void OnTriggerEnter2D (Collider2D iCollider) {
		if (iCollider.tag == "Player") {
			laserLwf.PlayAnimation("ShootStart", LWFAnimationClipType.PlayOnce, 0);
			laserLwf.QueueAnimation("ShootLoop", LWFAnimationClipType.Loop, 0);
		}
	}
	
}
