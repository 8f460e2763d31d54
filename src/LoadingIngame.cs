using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Loading screen that survives the scene change and shows progress while the mission map loads.
/// </summary>
public class LoadingIngame : MonoBehaviour 
{

	public Text textLoading;
	public Image imageProgressBar;
	private AsyncOperation asynLoadLevel;

	
	bool isMapLoaded;
	
	float realLoading;
	float loadingComplete;
	float smoothLoading;
	
	
	private bool isSwitchSceneInvoked ;
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(IELoadMapScene());
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		// The shown percentage follows a timer rising 0.5 per second, held back by the real load
		// progress, so it takes at least 2 s to reach 100%.
		smoothLoading +=0.5f* Time.deltaTime;
		if(asynLoadLevel != null)
		{
			realLoading = asynLoadLevel.progress;
		}
		  
		loadingComplete = Mathf.Min(smoothLoading , realLoading);
		
		if(loadingComplete > 1 )
		{
			loadingComplete = 1;
		}
		
		textLoading.text = "Loading " + Mathf.CeilToInt(loadingComplete*100) + "%";
		imageProgressBar.fillAmount = loadingComplete;
		
		
		if(loadingComplete >= 1 && isSwitchSceneInvoked == false)
		{
			isSwitchSceneInvoked = true;
			// isSwitchSceneInvoked makes sure SwitchScene is only scheduled once.
			Invoke("SwitchScene", 0.1F);
			isMapLoaded = true;
		}
	}
	
	
	IEnumerator IELoadMapScene()
	{
		LevelInfo levelToLoad = new LevelInfo(GameMaster.MissionLevel);
		yield return new WaitForSeconds(0.4f);
		// The map to load is given by the LevelInfo for the current mission level.
		asynLoadLevel = Application.LoadLevelAsync(levelToLoad.MapId);
		
		asynLoadLevel.allowSceneActivation = true;
		
		
		yield return asynLoadLevel;
		
		yield return realLoading = 1;
		
		yield return isMapLoaded = true;
		
	}
	
	
	void SwitchScene()
	{
		if(asynLoadLevel!=null){
			asynLoadLevel = null;
			// Waits one more second before the object kept by DontDestroyOnLoad is destroyed.
			Destroy(gameObject, 1f);
		}
		
	}

}
