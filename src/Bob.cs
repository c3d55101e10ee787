/*
 * Merges the child meshes under this object into one skinned mesh, driven by the _add and combine
 * flags, which also run in the editor. _add records each child MeshFilter's mesh and transform,
 * creates one empty GameObject per child to serve as its bone, and hides the child. combine then
 * appends every recorded mesh into one vertex buffer and binds each block of vertices fully to its
 * own bone. The bones take the children's local poses. Start must run first, because it creates
 * the lists and the renderer.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class Bob : MonoBehaviour {
	
	private List<GameObject> gameObjects;
	public bool _add;
	public bool combine;
	private Material partMat;
	
	private Mesh mesh;
	private Mesh newMesh;
	
	public GameObject goMat;
	
	
	private SkinnedMeshRenderer _renderer;
	private List<int> triangles;
	private List<Vector3> vertices;
	private List<Vector2> uv;
	private List<BoneWeight> weights;
	private List<Transform> bones;
	private List<Matrix4x4> bindposes;
	
	private List<Mesh> meshes;
	public List<Transform> transforms;

	public void Start () {
		gameObjects = new List<GameObject>();
		gameObject.AddComponent<SkinnedMeshRenderer>();
		_renderer = gameObject.GetComponent<SkinnedMeshRenderer>();
		bones = new List<Transform>();
		mesh = new Mesh();
		// partMat is still null here; it is only read from goMat in AddGameObject.
		_renderer.material = partMat;
		_renderer.sharedMesh = mesh;
		newMesh = new Mesh();
		meshes = new List<Mesh>();
		transforms = new List<Transform>();
	}
	
	public void AddGameObject () {
		partMat = goMat.renderer.sharedMaterial;
		// Inactive children are skipped by default, so a second _add does not collect the children
		// hidden by an earlier pass.
		foreach(MeshFilter mf in GetComponentsInChildren<MeshFilter>())
		{
			meshes.Add(mf.sharedMesh);
			transforms.Add(mf.transform);
			
			// The bone objects are created at the scene root and only parented to this transform
			// in CombineMeshes.
			GameObject go = new GameObject(mf.gameObject.name);
			gameObjects.Add(go);
			mf.gameObject.active = false;
		}
	}
	
	
	public void CombineMeshes(){
		
		// Declare the lists
		triangles = new List<int>();
		vertices = new List<Vector3>();
		uv = new List<Vector2>();
		weights = new List<BoneWeight>();
		bindposes = new List<Matrix4x4>();
		
		// Amount of vertices
		int amount = 0;
		// Increment
		int i = 0;
		// Bone weights
		BoneWeight[] boneWeights1 = new BoneWeight[amount];
		newMesh = new Mesh();
		int vertexCount = 0;
		int baseBoneIdx = 0;
		// Sized by gameObjects.Count, which matches meshes because both are filled in the same
		// loop.
		Transform[] bones = new Transform[gameObjects.Count];
		Matrix4x4[] bindposesArray = new Matrix4x4[gameObjects.Count];
		Mesh[] combine = null;
		
		combine = meshes.ToArray();
		
		foreach (Mesh c in combine) {
			foreach (Vector3 v in c.vertices) vertices.Add(v);
			foreach (Vector2 u in c.uv) uv.Add(u);
			// Shifts each index by the vertices already added; if the first mesh has 4 vertices,
			// index 0 of the second mesh becomes 4.
			foreach (int t in c.triangles) triangles.Add(t + vertexCount);
			
			amount = c.vertices.Length;
			i = 0;
			boneWeights1 = new BoneWeight[amount];
			
			// Every vertex gets full weight on bone baseBoneIdx; the other three influences stay
			// zero.
			for(i = 0;i < amount;i++){
				boneWeights1[i].boneIndex0 = baseBoneIdx;
				boneWeights1[i].weight0 = 1.0f;
				weights.Add(boneWeights1[i]);
			}
			newMesh.vertices = vertices.ToArray();
			newMesh.uv = uv.ToArray();
			vertexCount = vertices.Count;
			// Bone n belongs to the nth collected mesh, so the ordering of gameObjects, meshes and
			// transforms must stay aligned.
			bones[baseBoneIdx] = gameObjects[baseBoneIdx].transform;
			bones[baseBoneIdx].parent = transform;
			
			// The bone is reset to this transform's frame before the bindpose is taken. Its local
			// pose is only copied from the source child afterwards, so the merged vertices follow
			// the bone as the child did.
			bones[baseBoneIdx].localRotation = Quaternion.identity;
			bones[baseBoneIdx].localPosition = Vector3.zero;
			
			bindposesArray[baseBoneIdx] = bones[baseBoneIdx].worldToLocalMatrix * transform.localToWorldMatrix;
			gameObjects[baseBoneIdx].transform.localPosition = transforms[baseBoneIdx].localPosition;
			gameObjects[baseBoneIdx].transform.localRotation = transforms[baseBoneIdx].localRotation;
			gameObjects[baseBoneIdx].transform.localScale = transforms[baseBoneIdx].localScale;
			baseBoneIdx++;
		}
		
		// Triangles are set only after the loop, once the vertex array holds every mesh.
		newMesh.triangles = triangles.ToArray();
		newMesh.RecalculateNormals();
		newMesh.boneWeights = weights.ToArray();
		newMesh.bindposes = bindposesArray;
		newMesh.RecalculateBounds();
		newMesh.Optimize();
		// The old mesh is cleared, and the renderer then points to the new one.
		mesh.Clear();
		mesh = newMesh;
		_renderer.bones = bones;
		_renderer.material = partMat;
		_renderer.sharedMesh = mesh;
	}
	
	public void Update () {
	
	// Each flag is reset after one run, so each action happens once per toggle.
	if (_add){
		AddGameObject();
		_add = false;
		}
	if (combine)
	{
		CombineMeshes();
		combine = false;
	}	
	}
}
