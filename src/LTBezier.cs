/*
 * Samples a cubic Bézier from a to d, with b and c as control points, and stores cumulative chord
 * lengths. point then uses these lengths to re-map its input, so equal steps of u move roughly
 * equal distances along the curve.
 */
using UnityEngine;

public class LTBezier {
	public float length;

	private Vector3 a;
	private Vector3 aa;
	private Vector3 bb;
	private Vector3 cc;
	
	private float len;
	
	private float[] arcLengths;

	public LTBezier( Vector3 a, Vector3 b, Vector3 c, Vector3 d, float precision ){
		this.a = a;
		// a, aa, bb and cc are the power-basis coefficients, so bezierPoint evaluates
		// aa·t³+bb·t²+cc·t+a by Horner's rule.
		aa = (-a + 3f * (b - c) + d);
		bb = (3f * (a + c) - 6f * b);
		cc = (3f * (b - a));
		
		// Find the arc length between 0->1
		len = 1.0f / precision;
		// With precision 0.05, len is 20 and there are 21 entries; entry i holds the summed chord
		// length up to t = i·0.05.
		arcLengths = new float[(int)len+1];
		arcLengths[0] = 0;
		
		Vector3 ov = a;
		Vector3 v;
		float clen = 0.0f;
		for(int i = 1; i <= len; i++) {
			v = bezierPoint(i * precision);
			clen += (ov-v).magnitude;
			this.arcLengths[i] = clen;
			ov = v;
		}
		length = clen;
	}
	
	// This maps the t value (0-1) to an actual point on the path
	private float map (float u)
	{
		float targetLength = u * arcLengths[(int)len];
		int low = 0;
		int high = (int)len;
		int index = 0;
		// Binary search for the first sample not shorter than the target, then step back one and
		// interpolate linearly between neighbouring samples.
		while (low < high) {
			index = low + (high-low)/2;
			if(arcLengths[index] < targetLength) {
				low = index + 1;
			}else{
				high = index;
			}
		}
		if(arcLengths[index] > targetLength) {
			index--;
		}
		if(index < 0) {
			index = 0;
		}
		
		return (index + (targetLength - arcLengths[index]) / (arcLengths[index+1] - arcLengths[index])) / len;
		
	}
	
	private Vector3 bezierPoint(float t) { 
		return ((aa * t + bb) * t + cc ) * t + a;
	}

	// Gets the point along the path from 0-1
	public Vector3 point (float t)
	{
		return bezierPoint( map(t) );
	}
}
