/*
 * Gives every renderer under the listed root objects a clipping copy of its material, with the
 * clip rectangle built from this object's position and the configured size. UpdateClip gathers the
 * renderers, inactive ones included, and makes one copy per distinct shared material. It then
 * swaps each renderer's shared material for its copy. Start runs it once, and it has to be called
 * again after the clip settings change.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomSoftClip : MonoBehaviour {

	public GameObject[] objectsToClip;

	public float clipWidth = 100f;
	public float clipHeight = 100f;

	private Vector4 softClipVector;

	List<Material> materialList = new List<Material>();
	List<GameObject> objectToChangeMaterial = new List<GameObject>();

	Dictionary<Material, Material> dictionaryMaterial = new Dictionary<Material, Material>();

	private exSpriteBorder botf;

	void Start () {

		UpdateClip();
	}

	public void UpdateClip(){ // Called from Inspector. When any attribute about the clipping area changes, call this.
		materialList.Clear();
		objectToChangeMaterial.Clear();
		dictionaryMaterial.Clear();

		softClipVector = new Vector4 (transform.position.x, transform.position.y, clipWidth, clipHeight);

		// GATHER MATERIALS && RENDERERS TO CHANGE.
		foreach(GameObject go in objectsToClip){
			if(go == null){
				continue;
			}

			Transform[] allChildObjects = go.GetComponentsInChildren<Transform>(true);

			foreach(Transform iterator in allChildObjects){
				Renderer R = iterator.GetComponent<Renderer>();

				// Renderers without a material are skipped, and each object and each material is
				// recorded only once. So the dictionary gets no duplicate key, and every recorded
				// renderer finds its copy at the swap.
				if(R != null && R.sharedMaterial != null && !objectToChangeMaterial.Contains(iterator.gameObject)){

					if(!materialList.Contains(R.sharedMaterial))
						materialList.Add(R.sharedMaterial);

					objectToChangeMaterial.Add(iterator.gameObject);
				}
			}
		}

		for(int i = 0; i < materialList.Count; i++){
			if(materialList[i] == null)
				continue;

			Material newMat = new Material(materialList[i]);

			//SHADER WITH ALREADY HAVE CLIPPING SHADER
			if(newMat.shader == Shader.Find("GUI/Text Shader") || 
			   newMat.shader == Shader.Find("GUI/3D Text Shader") ||
			   newMat.shader == Shader.Find("Bravo/Text Shader/Text Clipping")){
				newMat.shader = Shader.Find("Bravo/Text Shader/Text Clipping");
			}else{
				newMat.shader = Shader.Find("ex2D/Alpha Blended (Clipping)");
			}
	
			//SET CLIPPING PARAMETERS
			newMat.SetVector("_ClipRect", softClipVector);

			dictionaryMaterial.Add(materialList[i], newMat);
		}

		//REPLACE ALL MATERIAL BY CONSTRUCTED MATERIAL
		foreach(GameObject G in objectToChangeMaterial){
			if(G == null)
				continue;

			G.GetComponent<Renderer>().sharedMaterial = dictionaryMaterial[G.GetComponent<Renderer>().sharedMaterial];
		}
	}
    
    void OnDrawGizmos() {
		// Draws the clipping area as a red wire box
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(transform.position, new Vector3(clipWidth, clipHeight, 0));
    }

}
