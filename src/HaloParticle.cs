/*
 * Keeps a halo half a unit beyond its parent as seen from the first camera, facing that camera,
 * and pulses its scale between minScale and maxScale. The scale eases 5% per frame toward the
 * current target, and the target flips once the scale comes within 0.1 of either bound.
 */
using UnityEngine;

public class HaloParticle : MonoBehaviour {

	private Transform halo;
	private Transform father;
	private Transform cameraTr;
	private bool scaleHalo = true;

	public float minScale = 1.0f;
	public float maxScale = 2.0f;
	
	// Use this for initialization
	void Start () {
		this.halo = this.transform;
		this.father = this.transform.parent;
		this.cameraTr = Camera.allCameras[0].transform;
	}
	
	// Update is called once per frame
	void Update () {
		this.halo.position = this.father.position + (this.father.position - this.cameraTr.position).normalized * 0.5f;
		this.halo.LookAt(this.cameraTr.position);
		this.halo.localScale = Vector3.Lerp(halo.localScale, scaleHalo? Vector3.one * maxScale : Vector3.one * minScale, 0.05f);

		if(this.halo.localScale.x < minScale + 0.1f || this.halo.localScale.x > maxScale - 0.1f){
			scaleHalo = !scaleHalo;
		}
	}

}
