/*
 * Drives the main menu: it requests the store asset bundle, shows a downloading pop-up until the
 * bundle arrives or fails, keeps the coin label and sound and music toggles in step with saved
 * data, and plays a timed launch sequence before loading a random level. Awake registers the
 * singleton and prepares skins. Start either waits for SceneLoader.OnSceneLoaded, when a
 * RunbotSceneTransition exists, or calls HandleOnSceneLoaded directly. That handler subscribes to
 * SkinsManager download events, which AssetBundleDownloaded or AssetBundleError remove again.
 * Pop-up state is shared with PopUpController through popUpActive and the back-key event raised
 * each frame from Update.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;


/// <summary>
///   <para>Command the buttons and submenu animations.</para>
/// </summary>
public class MainMenuCanvas : MonoBehaviour
{
	/// <summary>
	/// Signature of the handlers run when Escape, the Android back key, goes down; PopUpController
	/// subscribes its Close to it.
	/// </summary>
	public delegate void OnBackButtonAndroidPessed();
	
	/// <summary>
	/// Set by Play when the launch sequence starts; while it is true, a click in Update skips the
	/// rest of PlayDelayed and loads the level at once.
	/// </summary>
	private bool enableJumpCutscene = false;
    
	/// <summary>
	/// Hidden while the downloading pop-up is shown, and restored on completion or on error.
	/// </summary>
	public GameObject enableObjects;
	public GameObject downloadingPopUp;
	public Text downloadingText;
  
	public GameObject camera3D;
	public GameObject particleAtractor, robotGetEnergy, robotParticleCrounch;
	public GameObject[] arms;
	public GameObject[] particlesOnStart;
	public AudioClip turnOffLightSounds, enrgyIN, alarmSound, explosionArmsSound;
	public LensFlare[] flares;
	public Light cellingLight;
  
	// Singleton instance.
	static private MainMenuCanvas instance;

	/// <summary>
	/// True while a PopUpController pop-up is open; PopUpController.Open returns early while it is
	/// set, so only one pop-up opens at a time.
	/// </summary>
	public bool popUpActive = false;

	public Text coins;
	
	/// <summary>
	/// Soft-coin amount granted on the first OnEnable whose save data still has
	/// firstTimeCoinsAssigned set.
	/// </summary>
	public int powerItemsToAddFirstTime = 0;

	//<summary>
	//  Returns the instance of this singleton.
	//</summary>
	static public MainMenuCanvas Instance
	{
		// During play this returns the instance registered in Awake; outside play mode it searches
		// the scene so edit-time code still finds the canvas.
		get
		{
			if (Application.isPlaying)
				return instance;
			return FindObjectOfType<MainMenuCanvas>();
		}
        
		private set
		{
			instance= value;
		}
	}
	
	private void Awake()
	{
		instance= this;

		// The bundle is reloaded if SkinsManager holds none, and skins are then initialised on the
		// object tagged Player; demo versions skip the initialisation.
		if (SkinsManager.Instance.GetAssetBundle() == null) {
			SkinsManager.Instance.ReloadAssetBundle ();
		}
		if (!Blackboard.Instance.demoVersion) {
			SkinsManager.Instance.Initialize (GameObject.FindWithTag ("Player").transform, false);
		}
	}

	
	public Toggle soundToggle;
	public Toggle musicToggle;
	public event OnBackButtonAndroidPessed onBackButtonAndroidPessed;



	void Start()
	{
        
		// Downloading Items for Store
		SkinsManager.Instance.DownloadAssetBundle (Blackboard.Instance.GetAssetBundleCompleteUrl (), Blackboard.Instance.bundleVersionNumber);
        
		// With a RunbotSceneTransition present, the download pop-up waits until SceneLoader
		// reports a loaded scene; otherwise the handler runs immediately.
		var sceneTransition= FindObjectOfType<RunbotSceneTransition>();
		if (sceneTransition != null)
		{
			// Esta escena está privada del GAME y hay que esperar a cargar la escena del GAME.
			SceneLoader.OnSceneLoaded+= HandleOnSceneLoaded;
		}
		else
			// Esta escena no está privada, así que simulamos la llamada
			HandleOnSceneLoaded();

		// Reloadasync polls once per frame until a bundle exists, then refreshes the material
		// categories.
		StartCoroutine (Reloadasync ());

		// Only the scene named MainMenu looks up and stops a MusicManager, so that scene must
		// contain one for the Stop call to succeed.
		if (SceneManager.GetActiveScene ().name == "MainMenu") {

			musicManager = FindObjectOfType<MusicManager> ();
			musicManager.Stop();

		}

	}

	IEnumerator Reloadasync() {
		while(SkinsManager.Instance.GetAssetBundle() == null) {
			
			yield return null;
			
		}
		SkinsManager.Instance.ReloadCompleteMaterialCategoryElement ();  
	}


	void OnEnable()
	{
		// OnDisable removes this same handler, so a disabled canvas receives no coin updates.
		Blackboard.Instance.saveData.onBatteryBankChangedEvent+= OnBatteriesChangedCanvas;
		
		Debug.Log ("Monedas asignandose por primera vez: " + Blackboard.Instance.saveData.firstTimeCoinsAssigned);
		// First-run grant: the flag is cleared, batteryCells is zeroed and the soft bank is set to
		// powerItemsToAddFirstTime, then the game is saved so that the grant happens only once.
		if (Blackboard.Instance.saveData.firstTimeCoinsAssigned) {
			Blackboard.Instance.saveData.firstTimeCoinsAssigned = false;
			
			Blackboard.Instance.saveData.batteryCells = 0;
			
			Blackboard.Instance.saveData.SetBankData (RunbotSaveGame.COIN_TYPES.Soft, powerItemsToAddFirstTime);
			Blackboard.Instance.SaveGame ();
		}
		coins.text = Blackboard.Instance.saveData.batteryCells.ToString ();

		// Any saved volume above zero shows as on.
		soundToggle.isOn = Blackboard.Instance.saveData.soundVolume > 0;
		musicToggle.isOn = Blackboard.Instance.saveData.musicVolume > 0;
	}
    
	void OnDisable()
	{
		Blackboard.Instance.saveData.onBatteryBankChangedEvent-= OnBatteriesChangedCanvas;
	}
	private void HandleOnSceneLoaded()
	{
		// Unsubscribes first, so a later scene load does not run this handler again.
		SceneLoader.OnSceneLoaded-= HandleOnSceneLoaded;
		
		// Downloading Items for Store
		SkinsManager.Instance.BundleDownloadedEvent+= AssetBundleDownloaded;
		SkinsManager.Instance.BundleDownloadedStatusChange+= DonloadProgressChange;
		SkinsManager.Instance.BundleDownloadError += AssetBundleError;
		// Downloading Items for Store
		SkinsManager.Instance.DownloadAssetBundle (Blackboard.Instance.GetAssetBundleCompleteUrl (), Blackboard.Instance.bundleVersionNumber);

		// The menu stays hidden until AssetBundleDownloaded or AssetBundleError swaps these back.
		enableObjects.SetActive (false);
		downloadingPopUp.SetActive (true);
	}
	void Update()
	{
		ClosePopUpOnBackButton ();

		if(enableJumpCutscene == true){
			if(Input.GetMouseButtonDown(0)){
				enableJumpCutscene = false;
				// Stopping every coroutine keeps PlayDelayed from calling LoadScene a second time;
				// it also stops Reloadasync if that is still waiting.
				StopAllCoroutines();
				SceneLoader.LoadScene(Blackboard.Instance.GetRandomLevelName());
			}
		}
	}
	
	/// <summary>
	/// Starts the launch sequence and disables the Canvas so the buttons cannot be pressed again.
	/// </summary>
	public void PlayButton()
	{
		Play();
		
		HideButtons();
	}
	
	
	private void Play()
	{
        
        
		// Play counts go to hardcore or casual by the Blackboard flag, plus timesPlayed; the
		// SaveGame near the end of PlayDelayed writes them only when no click skips it.
		if (Blackboard.Instance.hardcodeDifficultyEnabled)
			Blackboard.Instance.saveData.hardcoreCounter++;
		else
			Blackboard.Instance.saveData.casualCounter++;
        
		Blackboard.Instance.saveData.timesPlayed++;
		enableJumpCutscene = true;
		StartCoroutine (PlayDelayed ());
	}

	/// <summary>
	/// Timeline: 2.8 s of energy intake under red lights, then the shake, arm explosion and a 0.15
	/// s blackout, then 1.4 s more before saving and loading, about 4.35 s in total.
	/// </summary>
	IEnumerator PlayDelayed() {
		// Ends manual dragging and eases the rotated objects back to their starting rotations.
		FindObjectOfType<RotateObject> ().RotateObjectToOriginalPosition (10f);
		particleAtractor.SetActive (true);
		robotGetEnergy.SetActive (true);
		SoundManager.Instance.Play2DSound (enrgyIN);
		SoundManager.Instance.Play2DSound (turnOffLightSounds);

		// The alarm is skipped when the loaded language is Japanese.
		if (LocalizationManager.getInstance ().getLanguageLoaded () != "Japanese") {
			SoundManager.Instance.Play2DSound (alarmSound);
		}

		foreach(LensFlare tempFlare in flares) {
			tempFlare.color = Color.red;
		}

		cellingLight.color = Color.red;
		cellingLight.intensity = 5;


		GameObject.FindGameObjectWithTag ("Player").GetComponent<Animator> ().SetBool ("MenuStart", true);
		yield return new WaitForSeconds (2.8f);
		camera3D.GetComponent<Animation> ().Play ("ShakeExplosion");
		GameObject.FindGameObjectWithTag ("Player").GetComponent<Animator> ().SetBool ("MenuStart", false);
		robotParticleCrounch.SetActive (true);
		GetComponent<AudioSource> ().Stop();

		foreach (GameObject tempGameObject in arms) {
			tempGameObject.GetComponent<Animation> ().Stop();
			// Non-kinematic arms are handed to physics, each with a sideways X impulse of
			// Random.Range(-1,1) times 100; for example, 0.3 gives 30.
			tempGameObject.GetComponent<Rigidbody> ().isKinematic = false;
			tempGameObject.GetComponent<Rigidbody> ().AddForce(new Vector3 (Random.Range (-1f, 1f), 0, 0) * 100, ForceMode.Impulse);

		}
		SoundManager.Instance.Play2DSound (explosionArmsSound, 1f, 0f, 0.5f);

		particleAtractor.SetActive (false);

		foreach (GameObject tempGameObject in particlesOnStart) {
			tempGameObject.SetActive (true);
		}

		// The flares are hidden and the light is set to zero for 0.15 s, then restored at
		// intensity 6, which makes a flicker.
		foreach(LensFlare tempFlare in flares) {
			tempFlare.gameObject.SetActive (false);
		}
		cellingLight.intensity = 0;
		yield return new WaitForSeconds (0.15f);
		foreach(LensFlare tempFlare in flares) {
			tempFlare.gameObject.SetActive (true);
		}
		cellingLight.intensity = 6;

		yield return new WaitForSeconds (1.4f);
		Blackboard.Instance.SaveGame();
		SceneLoader.LoadScene(Blackboard.Instance.GetRandomLevelName());

	}
    
	/// <summary>
	/// Only the Canvas component is disabled; this script stays active, so Update and the
	/// coroutines keep running.
	/// </summary>
	private void HideButtons()
	{
		this.GetComponent<Canvas>().enabled= false;
	}
    
	public void Music(bool active)
	{
		Blackboard.Instance.SetMusicState(active);
	}
    
	public void Sound(bool active)
	{
		Blackboard.Instance.SetSoundState(active);
	}
	
	/// <summary>
	/// PopUpController passes true when a pop-up opens and false when it is disabled.
	/// </summary>
	public void PopUpHandle(bool active){
		popUpActive = active;
	}
	
	private void AssetBundleDownloaded(AssetBundle _bundle)
	{
		// Completion and error both drop all three subscriptions and restore the menu, so each
		// download reports to this canvas at most once.
		SkinsManager.Instance.BundleDownloadedEvent-= AssetBundleDownloaded;
		SkinsManager.Instance.BundleDownloadedStatusChange-= DonloadProgressChange;
		SkinsManager.Instance.BundleDownloadError -= AssetBundleError;
		Debug.Log ("ASSET BUNDLE DOWNLOADED: ");
		
		downloadingPopUp.SetActive (false);
		enableObjects.SetActive (true);
	}
	
	private void AssetBundleError()
	{
		SkinsManager.Instance.BundleDownloadedEvent-= AssetBundleDownloaded;
		SkinsManager.Instance.BundleDownloadedStatusChange-= DonloadProgressChange;
		SkinsManager.Instance.BundleDownloadError -= AssetBundleError;
		
		downloadingPopUp.SetActive (false);
		enableObjects.SetActive (true);
	}
	
	private void DonloadProgressChange(float _progress)
	{
		// Progress in the range 0 to 1 becomes a three-digit percent: 0.05 gives "005", 0.5 gives
		// "050" and 1 gives "100".
		downloadingText.text = (_progress * 100).ToString("000");
	}
	    
	    
	private void OnBatteriesChangedCanvas(int _currentAmount, int _quantity)
	{
		// Only the new total is shown; the change amount is ignored.
		coins.text= _currentAmount.ToString();
	}

	public void ClosePopUpOnBackButton() {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// The null check covers the case where no pop-up has subscribed.
			if (onBackButtonAndroidPessed != null) {
				onBackButtonAndroidPessed ();
			}
		}
	}
	public MusicManager musicManager;

}
