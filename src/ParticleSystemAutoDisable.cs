/*
 * Deactivates its GameObject once more than two seconds of frame time accumulate.
 */
using UnityEngine;

public class ParticleSystemAutoDisable : MonoBehaviour {

	private float timer;

	void Start () {
	
	}

	void Update () {
		
		if( timer > 2.0f ) {
			timer = 0.0f;
			gameObject.SetActive( false );
		} 

		timer += Time.deltaTime;
	}
}
