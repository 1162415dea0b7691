/*
 * Builds a credits list and scrolls it upward through a camera's view in a loop, while the
 * background fades in from transparent. Start first lays out the optional generated TextMesh lines
 * under scrollElements. InitilizeCredits then measures the first and last list elements to set the
 * start height, stop height and speed that Update uses. Touching the back button restores input on
 * the HudCamera's InputManager and destroys the credits object.
 */
using UnityEngine;

public class CreditsGenerator : MonoBehaviour
{
	[System.Serializable]
	public class CreditsLineContent 
	{
		public string text;
		public FontStyle style;
		public Font fontTTF;

		public bool overrideDefaultColor;

		public Color color;
		public int fontSize;
		public float fontScale;

		public Vector3 extraLineSpacing;
	}

	public bool generateInExecution = false;

	public Transform scrollElements;
	public SpriteBorderButton backButton;
	
	public int defaultFontSize = 40;
	public int defaultfontScale = 25;
	public Renderer backgroundRenderer;

	public Vector3 lineSpacing = new Vector3(0, -100, 0);
	public TextAlignment textAlignment = TextAlignment.Center; 
	public TextAnchor textAnchor = TextAnchor.MiddleCenter;

	public Font defaultFont;
	public Color defaultColor;

	public Camera cameraRender; // Cámara en la que se verán los créditos.
	public float zDistanceFromCamera = -1f; // Distancia de separación de los créditos entre la cámara de ortho y el mundo.
	public Renderer initialListElement; // Primer elemento de la lista que generamos.
	public Renderer lastListElement; // Último elemento de la lista que generamos.

	public float scrollTime = 5f; // En cuanto tiempo pasa de primer elemento a último.

	public CreditsLineContent[] content;
	
	Vector3 lineOffset; // Para saber donde generar la siguiente línea de texto.

	Vector3 initialListPosition;
	Vector3 lastListPosition;

	float scrollSpeed;

	Color backgroundInitialColor;

	void Start() {
		
		scrollElements.position = transform.position;
		
		if(generateInExecution){
			GenerateCredits();
		}

		if(cameraRender){
			InitilizeCredits(cameraRender);
		}

		// Only the alpha is zeroed, so the background starts invisible and Update fades it back
		// toward the stored colour.
		backgroundInitialColor = backgroundRenderer.material.color;
		backgroundRenderer.material.color = new Color(backgroundInitialColor.r, backgroundInitialColor.g, backgroundInitialColor.b, 0);
	}

	void OnEnable(){
		backButton.onTouch += Back;
	}
	void OnDestroy(){
		backButton.onTouch -= Back;
	}
	void OnDisable(){
		backButton.onTouch -= Back;
	}

	void Back(InputManager.TouchCollision _collisionInfo){
		GameObject.Find("HudCamera").GetComponent<InputManager>().ignoreInput = false;
		Destroy(gameObject);
	}

	public void InitilizeCredits(Camera _cameraToRenderCredits){

		Vector3 bottomWorldPoint = _cameraToRenderCredits.ScreenToWorldPoint(Vector3.zero);

		// Top corner of the first element, its position plus its half-size, taken relative to the
		// container. The bottom-left screen point gives the world height of the screen's bottom
		// edge.
		Vector3 firstBound = initialListElement.transform.position + initialListElement.bounds.extents;
		Vector3 drawObjectDistanceFromParent = firstBound - scrollElements.position;

		scrollElements.position = _cameraToRenderCredits.transform.position;

		// Puts that top corner exactly on the bottom edge. For example, a bottom y of -5 and a
		// corner offset of 2 give a container y of -7, so the list starts just below the screen.
		float initialYPosition = (bottomWorldPoint.y - drawObjectDistanceFromParent.y);

		initialListPosition = scrollElements.position;
		initialListPosition.y = initialYPosition;
		initialListPosition.z += zDistanceFromCamera;

		scrollElements.position = initialListPosition;

		lastListPosition = lastListElement.bounds.min - scrollElements.position;
		// Stop height: the container rises by the span from the first element's top to the last
		// element's bottom. With a start of -7, the last bottom 30 below the container and the
		// first top 2 above it, this gives -7 + 30 - 2 = 21.
		lastListPosition.y = initialListPosition.y + Mathf.Abs(lastListPosition.y)  - Mathf.Abs(drawObjectDistanceFromParent.y);

		// Continuing the example with a scrollTime of 5: (21 - (-7)) / 5 = 5.6 units per second,
		// so a pass takes scrollTime seconds at any list length.
		scrollSpeed = (lastListPosition.y - initialListPosition.y) / scrollTime;
	}

	void Update(){
		scrollElements.Translate(Vector3.up * Time.deltaTime * scrollSpeed);

		// Past the stop height the list snaps back to its start, so the credits loop until Back
		// destroys them.
		if(scrollElements.position.y > lastListPosition.y){
			scrollElements.position = initialListPosition;
		}

		// Lerping by deltaTime closes a share of the remaining gap each frame, so the fade slows
		// near the end.
		backgroundRenderer.material.color = Color.Lerp(backgroundRenderer.material.color, backgroundInitialColor, Time.deltaTime);
	}

	void GenerateCredits(){

		// Lines without their own font share this one tinted copy. Each line with its own font
		// gets a separate copy, tinted the same way.
		Material defaultMaterial = new Material(defaultFont.material);
		defaultMaterial.color = defaultColor;

		foreach(CreditsLineContent CreditsLineContentIterator in content){ // GENERATE A LINE OF TEXT
			
			GameObject ObjectCreditsLine = new GameObject();
			ObjectCreditsLine.name = CreditsLineContentIterator.text;
			ObjectCreditsLine.transform.parent = scrollElements;
			ObjectCreditsLine.AddComponent<MeshRenderer>();
			ObjectCreditsLine.layer = gameObject.layer;

			TextMesh textMeshCreditsLine = ObjectCreditsLine.AddComponent<TextMesh>();

			if(CreditsLineContentIterator.fontTTF != null){
				textMeshCreditsLine.font = CreditsLineContentIterator.fontTTF;
			
				Material ttfMaterial = new Material(CreditsLineContentIterator.fontTTF.material);
				ttfMaterial.color = defaultColor;
				ObjectCreditsLine.GetComponent<Renderer>().material = ttfMaterial;
			}else{
				textMeshCreditsLine.font = defaultFont;		
				ObjectCreditsLine.GetComponent<Renderer>().material = defaultMaterial;
			}

			textMeshCreditsLine.fontSize = CreditsLineContentIterator.fontSize;

			if(textMeshCreditsLine.fontSize == 0){
				textMeshCreditsLine.fontSize = defaultFontSize;
			}

			if(CreditsLineContentIterator.fontScale != 0){
				ObjectCreditsLine.transform.localScale = Vector3.one * CreditsLineContentIterator.fontScale;
			}else{
				ObjectCreditsLine.transform.localScale = Vector3.one * defaultfontScale;
			}

			textMeshCreditsLine.alignment = textAlignment;
			textMeshCreditsLine.anchor = textAnchor;

			// The override colour is applied through a rich-text tag, so the shared material stays
			// untouched.
			if(CreditsLineContentIterator.overrideDefaultColor){
				ChangeTextColor(textMeshCreditsLine, CreditsLineContentIterator);
				
			}else{
				textMeshCreditsLine.text = CreditsLineContentIterator.text;
			}
			
			// extraLineSpacing moves this line and, through lineOffset, every later one. With
			// lineSpacing (0,-100,0) and a second line with extra (0,-50,0), the lines sit at 0,
			// -150 and -250.
			ObjectCreditsLine.transform.position = scrollElements.position + lineOffset + CreditsLineContentIterator.extraLineSpacing;

			lineOffset += lineSpacing + CreditsLineContentIterator.extraLineSpacing;
		}
	}

	void ChangeTextColor(TextMesh _textToChangeColor, CreditsLineContent _textline){
		
		string sTColor = BravoMaths.ColorToHex(_textline.color) + "ff";

		_textToChangeColor.text = "<color=#" + sTColor + ">" + _textline.text + "</color>";
	}
}
