/*
 * Keeps one instantiated copy of a source GameObject as a child of this object, rebuilt by Reload
 * whenever a new source is assigned, and applies a uniform x/y scale to that copy.
 */
using UnityEngine;

public class Model : MonoBehaviour {

	[HideInInspector()]
	public GameObject _model = null;

	[HideInInspector()]
	public GameObject _model2 = null;

	[HideInInspector()]
	public Animation anim = null;

	[SerializeField()]
	[HideInInspector()]
	private float _scale = 1f;

	public void Reload(){
		if(_model){
			if(_model2){
				DestroyImmediate(_model2);
			}
			
			GameObject modelInstance = Instantiate(_model);
			// Instantiate appends "(Clone)", which is seven characters; this strips it and adds a
			// leading underscore.
			modelInstance.name = "_" + modelInstance.name.Substring(0,modelInstance.name.Length-7);
			modelInstance.transform.parent = transform;
			modelInstance.transform.localPosition = new Vector3(0,0,0);
			modelInstance.transform.localRotation = new Quaternion(0,180,0,0);
			modelInstance.SetActive(true);
			_model2 = modelInstance;	
			anim = modelGameObject.GetComponent<Animation>();

			modelGameObject.transform.parent = transform;
			modelGameObject.transform.localPosition = new Vector3(0,0,0);
			modelGameObject.transform.localRotation = new Quaternion(0,180,0,0);

			// Only x and y take _scale; z stays 1.
			_model2.transform.localScale = new Vector3(_scale, _scale,1);
		}
	}
	
	/// <summary>
	/// The getter returns the live copy, not the source passed to the setter. Assigning null
	/// destroys the copy and clears both references.
	/// </summary>
	public GameObject modelGameObject{
		get {
			return _model2;
		}
		
		set {
			if(value != null){
				_model = value;
				Reload();
			}else{
				if(_model2){
					DestroyImmediate(_model2);
				}
				_model = null;
				_model2 = null;	
			}
		}
	}

	public float scale{
		get {
			return _scale;
		}
		
		set {
			_scale = value;
			if(_model2 != null){
				_model2.transform.localScale = new Vector3(_scale, _scale,1);
			}

		}
	}
	
	public static Model Find(string name){
		GameObject gameObject = GameObject.Find(name);
		if(gameObject != null){
			return gameObject.GetComponent<Model>();
		}
		return null;
	}
		
}
