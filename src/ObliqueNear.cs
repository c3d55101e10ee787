/*
 * Before each cull, turns the attached camera's near clip plane into the horizontal plane through
 * plane's position by rewriting the projection matrix's third row.
 */
using UnityEngine;

[System.Serializable]
public class Boundary
{
    public Vector2 min = Vector2.zero;
    public Vector2 max = Vector2.zero;
}

[System.Serializable]
public class ObliqueNear : MonoBehaviour
{
	public Transform plane;

	public Matrix4x4 CalculateObliqueMatrix (Matrix4x4 projection, Vector4 clipPlane)
	{
		// q is the far clip-space corner on the plane's side, mapped back into camera space.
		Vector4 q = projection.inverse * new Vector4(
			Mathf.Sign(clipPlane.x),
			Mathf.Sign(clipPlane.y),
			1.0f,
			1.0f
		);
		// Scaling by 2 over the dot product puts q on the new far plane.
		Vector4 c = clipPlane * (2.0f / (Vector4.Dot (clipPlane, q)));
		// third row = clip plane - fourth row
		projection[2] = c.x - projection[3];
		projection[6] = c.y - projection[7];
		projection[10] = c.z - projection[11];
		projection[14] = c.w - projection[15];
		
		return projection;
	}
	
	
	public void OnPreCull()
	{
		var projection = camera.projectionMatrix;
		var viewMatrix = camera.worldToCameraMatrix;
		
		Vector3 cpos= viewMatrix.MultiplyPoint( plane.position );
		// The world down vector is turned into camera space. The w term is set so that the plane
		// passes through cpos.
		Vector3 cnormal= viewMatrix.MultiplyVector( -Vector3.up ).normalized;
		Vector4 cplane = new Vector4( cnormal.x, cnormal.y, cnormal.z, -Vector3.Dot(cpos,cnormal) );
		
		camera.projectionMatrix = CalculateObliqueMatrix(projection, cplane);
	}
	
	public void Main(){}
}
