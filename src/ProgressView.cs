/*
 * Shows a progress indicator made of this object's own quad as the background and a child
 * ProgressBar named "progressBar" as the fill. The progress value is clamped to 0..1 and forwarded
 * to the bar; the block, direction and foreground texture properties pass straight through to it.
 * Awake fixes the order: size from the textures, then the material, then bar creation, then
 * re-applying progress and background so the bar and renderer reflect the serialized values.
 */
using UnityEngine;

public class ProgressView: View {
	
	[HideInInspector()]
	[SerializeField()]
	private Texture2D _progressFGTexture;
		
	[HideInInspector()]
	[SerializeField()]
	private Texture2D _progressBGTexture;
	
	[SerializeField()]
	[HideInInspector()]
	private float _progress = 0.0f;

	[HideInInspector()]
	[SerializeField()]
	private float _fakeProgress = 0.0f;
	
	[HideInInspector()]
	public ProgressBar progressBar = null;

	[HideInInspector()]
	public float sizeForFit = 1.0f;
	
	public float progress {
		get { 
			return _progress;
		}

		set {
			if( value < 0 )
			{
				value = 0;
			}
			else if( value > 1) 
			{
				value = 1;
			}

			_progress = value;
			// The setter needs progressBar to exist, which CreateProgressBar in Awake provides.
			progressBar.UpdateProgress(_progress);
		}
	}

	public void SetProgressAnimated(float progress , float duration = 0.3f){
		SWAnimator.RemoveAnimation(this);
		// The animated property is named by the string "progress", so it must match the property's
		// name.
		SWAnimator.DoAnimation(this, "progress", progress, duration, AnimatorEaseType.Linear);
	}

	public int progressBlock{
		get {
			return progressBar.progressBlock;
		}
		
		set {
			progressBar.progressBlock = value;
		}
	}
	
	
	public bool reverseProgress
	{
		get { 
			return progressBar.isReverseProgress;
		}
				
		set {
			progressBar.isReverseProgress = value;
			// Re-assigning progress recomputes the bar's UVs and scale for the new direction.
			progress = progress;
		}
	}
	
	public Texture2D progressFGTexture {
		get {
			return _progressFGTexture;
		}
		
		set {
			_progressFGTexture = value;
			progressBar.texture = value;
		}
	}
	
	public Texture2D progressBGTexture {
		get {
			return _progressBGTexture;
		}
		
		set {
			_progressBGTexture = value;
			GetComponent<Renderer>().sharedMaterial.mainTexture = value;
			// A null background disables this renderer so only the bar is drawn.
			GetComponent<Renderer>().enabled = ( value != null);
		}
	}
	
	void Awake(){
		
		anchorPoint = new Vector2(0.5f,0.5f);
		SizeToFit(sizeForFit);
		// Awake rebuilds the material outside play mode, and in play mode only when it is missing.
		CreateMaterial(!Application.isPlaying);
		CreateProgressBar();
		progress = progress;
		progressBGTexture = progressBGTexture;
	}
	
	public void CreateMaterial(bool forceCreate = false) {
		Shader shader = null;
		// When rebuilding, the shader of an existing material is kept; Swift/TextureAlpha is used
		// only when there is no material.
		if(GetComponent<Renderer>().sharedMaterial != null){
			shader = GetComponent<Renderer>().sharedMaterial.shader;
		}else{
			shader = Shader.Find("Swift/TextureAlpha");
		}
		if( GetComponent<Renderer>().sharedMaterial == null || forceCreate)
		{
			GetComponent<Renderer>().sharedMaterial = new Material(shader);
			GetComponent<Renderer>().sharedMaterial.mainTexture = _progressBGTexture;
		}
	}
	
	public void SizeToFit(float s = 1.0f){
		try{
			if(progressBGTexture != null) {
				Vector2 size = new Vector2(progressBGTexture.width, progressBGTexture.height);
				width = size.x / s * SWMain.cameraScale ;
				height = size.y / s * SWMain.cameraScale;
				UpdateMesh(true);
			}else if (progressFGTexture != null){
				Vector2 size = new Vector2(progressFGTexture.width, progressFGTexture.height);
				width = size.x / s * SWMain.cameraScale ;
				height = size.y / s * SWMain.cameraScale;
				UpdateMesh(true);
			}
		}
		catch(System.Exception) {
		}
	}
	
	private void CreateProgressBar(){
		
		Transform progressBarTrans = transform.Find("progressBar");		
		if(progressBarTrans != null){
			progressBar = progressBarTrans.GetComponent<ProgressBar>();
		}
		
		bool isReverseProgress = false;
		int progressBlock = 1;

		if(progressBar != null){
			isReverseProgress = progressBar.isReverseProgress;
			progressBlock = progressBar.progressBlock;
		}
		
		// In the editor an existing bar is destroyed and rebuilt, keeping only the direction and
		// block count read above.
		if(Application.isPlaying == false && progressBarTrans != null)
		{
			DestroyImmediate(progressBarTrans.gameObject);
			progressBarTrans = null;
		}
		
		if(progressBarTrans == null){
			GameObject fg = new GameObject("progressBar");
			fg.transform.parent = transform;
			progressBar = fg.AddComponent<ProgressBar>();
			progressBar.transform.localPosition = new Vector3(0,0,-1);
			progressBar.texture = progressFGTexture;
			progressBar.width = 10;
			progressBar.height = 10;
			
			if(progressFGTexture != null){
				// Passing texture width over view width makes the bar's width come out as this
				// view's width times cameraScale: a 200-pixel texture in a 300-wide view gives s
				// of about 0.667 and a width of 300 times cameraScale.
				progressBar.SizeToFit(progressFGTexture.width / width);
			}else{
				progressBar.SizeToFit(1);
			}
		}else{
			progressBar = progressBarTrans.GetComponent<ProgressBar>();
		}
		
		progressBar.isReverseProgress = isReverseProgress;
		progressBar.progressBlock = progressBlock;

		progressBar.transform.localRotation = Quaternion.identity;
	}
	
	
	public static ProgressView Find(string name){
		GameObject gameObject = GameObject.Find(name);
		if(gameObject != null){
			return gameObject.GetComponent<ProgressView>();
		}
		return null;
	}
}
