using UnityEngine;


/// <summary>
///   <para>
/// -Carga el nivel de juego.
/// -Mostrar los splash de ex2D, creadores, etc.
/// </para>
/// </summary>
public class MenuSplash : MonoBehaviour
{
	private const float LOAD_GAME_WAITING_TIME = 5f;

	public Renderer[] bravoSplashElements;		// Contains all the splash images(with iTween compositions)
	public float fadeSpeed;
	public Color targetColor;
	private bool startBravoFadeOut;


	void Awake()
	{
		Blackboard.Instance.LoadGame();
	}
	// Use this for initialization
	void Start()
	{
		// Little fadeout of the splash letters
		Invoke("StartBravoFadeOut", 2f);
        
		Invoke("ContinueLoadingGame", LOAD_GAME_WAITING_TIME);
        
        
	}

	// Update is called once per frame
	void Update ()
	{
		if (startBravoFadeOut)
		{
			// Hide the splash screen
			for(int i = 0; i < bravoSplashElements.Length; ++i)
			{
				bravoSplashElements[i].material.color = Color.Lerp(bravoSplashElements[i].material.color, targetColor, Time.deltaTime * fadeSpeed);
			}
		}
	}
    
	private void StartBravoFadeOut()
	{
		
        
		startBravoFadeOut = true;
        
	}
    
	private void ContinueLoadingGame()
	{
		GoToMenu();
	}
    
	private void GoToGame()
	{
		SceneLoader.LoadScene("Game");
	}
    
	private void GoToMenu()
	{
		SceneLoader.LoadScene("MainMenu");
	}
}
