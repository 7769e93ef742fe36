using UnityEngine;

[System.Serializable]
public partial class rotateThis : MonoBehaviour {
	
	// Use this for initialization
    public rotateThis()
    {
        rotationSpeedX = 90;
        rotationVector = new Vector3(rotationSpeedX, rotationSpeedY, rotationSpeedZ);
    }
    // Update is called once per frame
	public void Update () {
        transform.Rotate(new Vector3(rotationSpeedX, rotationSpeedY, rotationSpeedZ)*Time.deltaTime);

	}
}
